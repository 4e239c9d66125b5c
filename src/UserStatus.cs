/// <summary>
/// Where a friend is, as the Comm server reports it (the status sent with C2CS_REQ_LOGIN and
/// C2CS_UPDATE_STATUS): LB in the lobby. OFF when not connected; it sorts last.
/// </summary>
public enum UserStatus
{
	LB,
	OFF,
}
