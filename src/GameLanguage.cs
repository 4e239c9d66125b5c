/// <summary>
/// The languages that text tables are kept in.
/// </summary>
public enum GameLanguage
{
	KOR,
	JPN,
}
