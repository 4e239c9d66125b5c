/// <summary>
/// One championship warp stage (Resources/ChampionshipData.json): the best score it takes, the
/// requirement text id and its score and gold bonuses (%).
/// </summary>
public class ChampionshipData
{
	public int requireScore;
	public string requireText;
	public int scoreBonus;
	public int goldBonus;
}
