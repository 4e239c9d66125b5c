/// <summary>
/// A pet kept under its ID; ObjectBaseData's constructor handles everything else.
/// </summary>
public class PetData : ObjectBaseData
{
	public PetData(string id_p, P_Pet data_p) : base(id_p, data_p)
	{
	}
}
