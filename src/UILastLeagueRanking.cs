using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A last-league ranking table (the league's or the friends'): one row per player, best first,
/// the player's own row marked.
/// </summary>
public class UILastLeagueRanking : MonoBehaviour
{
	public UIContentChampionshipLastLeague[] uiRankings;

	void OnDestroy()
	{
		uiRankings = null;
	}

	public void RefreshRanking(List<GameUserData> userDatas_p)
	{
		gameObject.SetActive(true);
		for (int i = 0; i < uiRankings.Length; i++)
		{
			if (userDatas_p != null && i < userDatas_p.Count)
			{
				uiRankings[i].RefreshData(i, userDatas_p[i], userDatas_p[i].userID == WebServer.instance.userID);
			}
			else
			{
				uiRankings[i].Disable();
			}
		}
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}
}
