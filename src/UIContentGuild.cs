/*
 * Draws one guild row in a ranking list and opens that guild's profile when tapped. RefreshData
 * stores the guild and fills icon, name, member count, level, total GXP and rank styling. The
 * weekly variants call it first and then overwrite GXP with the weekly value; the my-guild variant
 * also restyles the member count and rank colour. A tap requests guild detail from the server and
 * opens the profile popup from GameData.searchGuildData.
 */
using UnityEngine;

public class UIContentGuild : UIContentBase
{
	public UISprite sprPrimeBg = null;	// 3위 이하
	public UISprite sprNormalBg = null;	// 4위 이상
	public UISprite sprGuildIcon = null;
	public UILabel lblGuildName = null;
	public GameObject objGuildMember = null;
	public UILabel lblGuildMemberCount = null;
	public UILabel lblGuildLevel = null;
	public UILabel lblGXP = null;
	public UILabel lblRanking = null;
	public UICustomButton btnGuild = null;
	
	private GuildData guildData = null;
	
	// Use this for initialization
	void Start ()
	{
		btnGuild.SetDelegateOnClick(OnClickGuild);
		btnGuild.SetButtonPressedScale(0.0f);
	}
	
	void OnClickGuild(GameObject go)
	{
		if(guildData != null)
		{
			WebServer.instance.SendRequestGuildInfoDetail(guildData.guildID, OnCompleteRequestGuildInfoDetail);
		}
	}
	
	void OnCompleteRequestGuildInfoDetail()
	{
		// Shows whatever the completed request left in GameData.searchGuildData, not the stored
		// guildData.
		UIPopupGuildProfile.instance.Open(GameData.searchGuildData, false);
	}
	
	public void RefreshWeelkyGuildData(GuildData data_p, int ranking_p)
	{
		RefreshData(data_p, ranking_p);
		lblGXP.text = Util.GetCommaString(data_p.weeklyGXP);
	}
	
	public void RefreshWeeklyMyGuildData(GuildData data_p, int ranking_p)
	{
		RefreshData(data_p, ranking_p);	
		// Reads guildData, which the RefreshData call on the line before has just set.
		lblGuildMemberCount.text = string.Format("[ffffff]{0}[-] [FFFFFF7F]/ {1}[-]", guildData.GetGuildMemberCount(), GuildData.MAX_GUILD_MEMBER_COUNT);
		lblRanking.color = Util.HexToColor("FBC434FF");
		lblGXP.text = Util.GetCommaString(data_p.weeklyGXP);
	}
	
	public void RefreshData(GuildData data_p, int ranking_p = -1)
	{
		gameObject.SetActive(true);

		guildData = data_p;

		sprGuildIcon.spriteName = GuildData.GetGuildIconSpriteName(data_p.guildIcon);
		lblGuildName.text = data_p.guildName;
		// The member block sits 55 units right of the name label's end, e.g. a name at x = 10 with
		// width 120 puts it at x = 185.
		objGuildMember.transform.localPosition = new Vector3(lblGuildName.transform.localPosition.x + lblGuildName.width + 55, 0, 0);
		lblGuildMemberCount.text = string.Format("[9b7cff]{0}[-] [aeaeae]/ {1}[-]", guildData.GetGuildMemberCount(), GuildData.MAX_GUILD_MEMBER_COUNT);
		lblGuildLevel.text = data_p.guildLevel.ToString();
		lblGXP.text = Util.GetCommaString(data_p.gxp);
		
		// The default of -1, or any value below 1, shows no number and the normal background, and
		// leaves the rank colour as it was.
		if(ranking_p > 0)
		{
			lblRanking.text = ranking_p.ToString();
			// Ranks 1 to 3 get the prime background and their own rank colour.
			if(ranking_p < 4)
			{
				sprPrimeBg.gameObject.SetActive(true);
				sprNormalBg.gameObject.SetActive(false);
				lblRanking.color = Util.HexToColor("8c5bee");
			}
			else
			{
				sprPrimeBg.gameObject.SetActive(false);
				sprNormalBg.gameObject.SetActive(true);
				lblRanking.color = Util.HexToColor("ac99ec");
			}
		}
		else
		{
			sprPrimeBg.gameObject.SetActive(false);
			sprNormalBg.gameObject.SetActive(true);
			lblRanking.text = string.Empty;
		}
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}
}
