/*
 * Stores maps as three parallel string lists; AddMap appends to all three, so one index names one
 * map's options, lands and elements.
 */
using System.Collections.Generic;

public class GameMapData
{
	public List<string> optionDatas;

	public List<string> landDatas;

	public List<string> elementDatas;

	public GameMapData()
	{
		optionDatas = new List<string>();
		landDatas = new List<string>();
		elementDatas = new List<string>();
	}

	public void AddMap(string optios_p, string lands_p, string elements_p)
	{
		optionDatas.Add(optios_p);
		landDatas.Add(lands_p);
		elementDatas.Add(elements_p);
	}
}
