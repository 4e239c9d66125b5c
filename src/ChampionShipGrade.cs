/// <summary>
/// Championship league, numbered as GameUserData.league counts them (1 = the lowest league).
/// </summary>
public enum ChampionShipGrade
{
	NONE = 0,
	BRONZE = 1,
	SILVER = 2,
	GOLD = 3,
	PLATINUM = 4,
	DIAMOND = 5,
	MASTER = 6,
}
