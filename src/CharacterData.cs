/// <summary>
/// A character kept under its ID; ObjectBaseData's constructor handles everything else.
/// </summary>
public class CharacterData : ObjectBaseData
{
	public CharacterData(string id_p, P_Character data_p) : base(id_p, data_p)
	{
	}
}
