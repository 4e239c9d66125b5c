/// <summary>
/// A capsule kept under its ID; ObjectBaseData's constructor handles everything else.
/// </summary>
public class CapsuleData : ObjectBaseData
{
	public CapsuleData(string id_p, P_Capsule data_p) : base(id_p, data_p)
	{
	}
}
