/// <summary>
/// A ride kept under its ID; ObjectBaseData's constructor handles everything else.
/// </summary>
public class RideData : ObjectBaseData
{
	public RideData(string id_p, P_Ride data_p) : base(id_p, data_p)
	{
	}
}
