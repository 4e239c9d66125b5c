/*
 * Parses an option string through Util.StringToDictionary into stage settings: NAME and THEME are
 * read directly, while SPEED, OPENING and DPS default to 30, 0 and 1 when absent.
 */
using System.Collections.Generic;

public class GameMapOptionData
{
	public const int OPENING_KEEPGOING = 0;

	public const int OPENING_CLICKTOSTART = 1;

	public string stageName;

	public float speed;

	public string theme;

	public int openingType;

	public float dot;

	public Dictionary<string, string> optionData;

	public GameMapOptionData(string srcStr_p)
	{
		optionData = Util.StringToDictionary(srcStr_p);
		// Indexing throws KeyNotFoundException if NAME or THEME is missing.
		stageName = optionData["NAME"];
		theme = optionData["THEME"];
		if (optionData.ContainsKey("SPEED"))
		{
			// A present but unparseable value leaves speed, and likewise dot, at 0 rather than the
			// default.
			float.TryParse(optionData["SPEED"], System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out speed);
		}
		else
		{
			speed = 30f;
		}
		if (optionData.ContainsKey("OPENING"))
		{
			int.TryParse(optionData["OPENING"], out openingType);
		}
		else
		{
			openingType = 0;
		}
		if (optionData.ContainsKey("DPS"))
		{
			float.TryParse(optionData["DPS"], System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out dot);
		}
		else
		{
			dot = 1f;
		}
	}
}
