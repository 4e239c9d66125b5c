using UnityEngine;

/// <summary>
/// A past guild battle in the history popup: its number in the list (newest first), play type,
/// the guild's place and score.
/// </summary>
public class UIContentGuildHistory : MonoBehaviour
{
	public UILabel lblNumber;
	public UISprite sprPlayType;
	public UILabel lblPlayType;
	public UILabel lblRanking;
	public UILabel lblScore;

	public void RefreshData(GuildBattleData data_p, int index_p)
	{
		gameObject.SetActive(true);

		lblNumber.text = (index_p + 1).ToString();
		sprPlayType.spriteName = data_p.playType == GuildBattleData.GuildBattlePlayType.Speedrun ? "Icon_Guild_Item_SpeedRun01"
			: data_p.playType == GuildBattleData.GuildBattlePlayType.Survival ? "Icon_Guild_Item_Survival01" : "Icon_Guild_Item_Hunting01";
		lblPlayType.text = TextDataManager.instance.GetText("POPUP_GUILDITEM_TITLE_" + data_p.playType.ToString().ToUpper());
		lblRanking.text = TextDataManager.instance.GetText("POPUP_GUILD_HISTORY_RANKING", data_p.ranking.ToString());
		lblScore.text = Util.GetCommaString(data_p.score);
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}
}
