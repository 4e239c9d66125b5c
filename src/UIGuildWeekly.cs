using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The guild window's weekly tab: the guilds ranked by this week's GXP, as the last
/// SendRequestWeeklyGuildDatas reply gave them, and the player's guild with its place.
/// </summary>
public class UIGuildWeekly : MonoBehaviour
{
	public UILabel lblDesc;
	public UIScrollView uiScrollView;
	public UICustomGrid uiCustomGrid;
	public UIContentGuild uiGuildSrc;
	public UIContentGuild uiMyGuild;

	private List<UIContentGuild> uiGuilds = new List<UIContentGuild>();

	public void RefreshData()
	{
		List<GuildData> guildDatas = GameData.guildDataList;

		lblDesc.text = TextDataManager.instance.GetText("UI_GUILD_WEEKLY_DESC");
		uiGuildSrc.gameObject.SetActive(false);

		// Rows are cloned from the hidden source row into the grid and kept for the next refresh.
		while (uiGuilds.Count < guildDatas.Count)
		{
			UIContentGuild uiGuild = Instantiate(uiGuildSrc);
			uiGuild.transform.parent = uiCustomGrid.transform;
			uiGuild.transform.localScale = Vector3.one;
			uiGuild.gameObject.name = "UIContentGuild: " + uiGuilds.Count;
			uiGuilds.Add(uiGuild);
		}

		for (int i = 0; i < uiGuilds.Count; i++)
		{
			if (i < guildDatas.Count)
				uiGuilds[i].RefreshWeelkyGuildData(guildDatas[i], i + 1);
			else
				uiGuilds[i].Disable();
		}

		// A guild missing from the ranking shows no place.
		uiMyGuild.RefreshWeeklyMyGuildData(GameData.guildData, guildDatas.FindIndex(x => x.guildID == GameData.guildData.guildID) + 1);

		uiCustomGrid.Reposition();
		uiScrollView.ResetPosition();
	}
}
