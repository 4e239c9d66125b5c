/// <summary>
/// One championship warp stage (Resources/ChampionshipData.json): the best score it takes, the
/// requirement text id, its score and gold bonuses (%) and the map it starts on (GameMap/).
/// </summary>
public class ChampionshipData
{
	public int requireScore;
	public string requireText;
	public int scoreBonus;
	public int goldBonus;
	public string map;
}
