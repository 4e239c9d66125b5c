/// <summary>
/// One costume of an object; an open costume adds its score bonus (%).
/// </summary>
public class CostumeData
{
	string _id;
	float _abilityValue;
	bool _isOpen;

	public CostumeData(string id_p, float abilityValue_p, bool isOpen_p)
	{
		_id = id_p;
		_abilityValue = abilityValue_p;
		_isOpen = isOpen_p;
	}

	public string id {
		get { return _id; }
	}
	public bool isOpen {
		get { return _isOpen; }
	}

	public float GetAbilityValue()
	{
		return _abilityValue;
	}

	public string GetCostumeAbilityDesc()
	{
		return TextDataManager.instance.GetText("TEXT_COSTUME_ABILITY_DESC", _abilityValue);
	}
}
