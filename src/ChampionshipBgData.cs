/*
 * Pairs a background code, defaulting to BG1_1 when null or empty, with tile codes from which one
 * is drawn at random.
 */
using UnityEngine;

public class ChampionshipBgData
{
	private string bgCode;

	private int[] tileCodes;

	public ChampionshipBgData(string bgCode_p, params int[] tileCodes_p)
	{
		bgCode = bgCode_p;
		tileCodes = tileCodes_p;
	}

	public string GetBgCode()
	{
		if (string.IsNullOrEmpty(bgCode))
		{
			return "BG1_1";
		}
		return bgCode;
	}

	public int GetTileCodeRandomOne()
	{
		// With no tile codes, 0 is returned.
		if (tileCodes.Length == 0)
		{
			return 0;
		}
		return tileCodes[Random.Range(0, tileCodes.Length)];
	}
}
