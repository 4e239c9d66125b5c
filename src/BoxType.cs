/// <summary>
/// Kind of box opened with ToS_OPEN_BOX; TIME boxes also send their boxKey.
/// </summary>
public enum BoxType
{
	TIME = 0,
	LEAGUE = 1,
}
