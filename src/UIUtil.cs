/// <summary>
/// Text and sprite names shared by the screens and the data classes.
/// </summary>
public static class UIUtil
{
	public static string GetObjectNameText(string id_p)
	{
		return TextDataManager.instance.GetText(string.Format("TEXT_OBJECT_NAME_{0}", id_p));
	}

	public static string GetChampionshipLeagueText(int league_p)
	{
		return TextDataManager.instance.GetText(string.Format("TEXT_CHAMPIONSHIP_LEAGUE_{0}", league_p));
	}

	public static string GetThemaIconSpriteName(string type_p)
	{
		return string.Format("Icon_Thema_{0}", type_p);
	}
}
