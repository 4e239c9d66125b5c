using System.Collections.Generic;

/// <summary>
/// A character, ride, pet or capsule as the server reports it, locked while its level is 0, with
/// its costumes. Costume codes are the object id with a suffix (C001 -> C001_C1, C001_C2 ...);
/// C1 is the default one.
/// </summary>
public class ObjectBaseData
{
	protected string _id;
	protected int _level;
	protected int _maxLevel;
	protected int _cardCount;
	protected int _levelUpCard;
	protected int _awakenCard;
	protected bool _needAwaken;
	protected PriceData _levelUpPrice;
	protected List<CostumeData> _costumeDatas;
	protected List<string> _selectedCostumes;

	public ObjectBaseData(string id_p, P_Object data_p)
	{
		_id = id_p;
		SetData(data_p);
	}

	public void SetData(P_Object data_p)
	{
		_level = data_p.level;
		_maxLevel = data_p.maxLevel;
		_cardCount = data_p.card;
		_levelUpCard = data_p.levelUpCard;
		_awakenCard = data_p.awakenCard;
		_needAwaken = data_p.needAwaken;
		_levelUpPrice = new PriceData(data_p.levelUpPrice);
		_selectedCostumes = data_p.selectedCostumes != null ? new List<string>(data_p.selectedCostumes) : new List<string>();
		_costumeDatas = new List<CostumeData>();
		if (data_p.costumes != null) {
			foreach (KeyValuePair<string, float> costume in data_p.costumes) {
				bool isOpen = data_p.openCostumes != null && data_p.openCostumes.Contains(costume.Key);
				_costumeDatas.Add(new CostumeData(costume.Key, costume.Value, isOpen));
			}
		}
		_costumeDatas.Sort((x, y) => string.CompareOrdinal(x.id, y.id));
	}

	public string id {
		get { return _id; }
	}
	public int level {
		get { return _level; }
	}
	public int cardCount {
		get { return _cardCount; }
	}
	public bool isOpen {
		get { return _level > 0; }
	}

	public bool IsCompleteLevelUp()
	{
		return isOpen && _level >= _maxLevel;
	}

	public bool IsNeedAwakening()
	{
		return _needAwaken;
	}

	public int GetLevelUpRequireCardCount()
	{
		return _levelUpCard;
	}

	public int GetAwakenRequireCardCount()
	{
		return _awakenCard;
	}

	public PriceData GetLevelUpPriceData()
	{
		return _levelUpPrice;
	}

	/// <summary>
	/// Cards the next step takes: the awakening when one is due, otherwise the unlock or level up.
	/// </summary>
	public int GetRequireCardCount()
	{
		return _needAwaken ? _awakenCard : _levelUpCard;
	}

	/// <summary>
	/// The costume worn in team team_p; the default one when none was chosen.
	/// </summary>
	public string GetSelectedCostume(int team_p)
	{
		if (team_p >= 0 && team_p < _selectedCostumes.Count && string.IsNullOrEmpty(_selectedCostumes[team_p]) == false) {
			return _selectedCostumes[team_p];
		}
		return _id + "_C1";
	}

	public string GetCurrentSelectedCostume()
	{
		return GetSelectedCostume(GameData.curTeamIndex);
	}

	public void SetSelectedCostume(int team_p, string costume_p)
	{
		while (_selectedCostumes.Count <= team_p) {
			_selectedCostumes.Add(string.Empty);
		}
		_selectedCostumes[team_p] = costume_p;
	}

	/// <summary>
	/// Every costume of this object, ordered by code.
	/// </summary>
	public List<CostumeData> GetSortedCostumeDatas()
	{
		return _costumeDatas;
	}
}
