/// <summary>
/// Describes a score cut line: each constructor sets the type and fills only its own fields (a
/// story grade, a championship league number, or a friend's name and face URL) alongside the cut
/// score.
/// </summary>
public class GameCutLineData
{
	public enum CutLineType
	{
		Story,
		ChampionshipLeague,
		ChampionshipFriend,
		ThemarunUser,
	}

	public CutLineType type;

	public float cutScore;

	public string cutGrade;

	public int cutLeague;

	public string cutUserName;

	public string cutFaceUrl;

	public GameCutLineData(string grade_p, float cutScore_p)
	{
		type = CutLineType.Story;
		cutGrade = grade_p;
		cutScore = cutScore_p;
	}

	public GameCutLineData(int league_p, float cutScore_p)
	{
		type = CutLineType.ChampionshipLeague;
		cutLeague = league_p;
		cutScore = cutScore_p;
	}

	public GameCutLineData(string userName_p, string userFaceUrl_p, float cutScore_p)
	{
		type = CutLineType.ChampionshipFriend;
		cutUserName = userName_p;
		cutFaceUrl = userFaceUrl_p;
		cutScore = cutScore_p;
	}
}
