/// <summary>
/// One rank of the championship party bonus (Resources/ChampionshipData.json): reached at score,
/// it gives bonus (%); name is a text id.
/// </summary>
public class ChampionshipPartyBonusRank
{
	public string name;
	public int score;
	public int bonus;
}
