/*
 * The instance property loads the popup on first access, and OnDestroy forgets it. Open shows the
 * popup, sets the fixed caption texts from text keys, then copies the guild's fields into the
 * value labels. Nothing in this popup is changed after Open, so showing a different guild means
 * calling Open again with that guild's data.
 */
using UnityEngine;

/// <summary>
/// Another guild's profile, as GUILD_INFO_DETAIL gave it: emblem, name, master, level,
/// description and the joining details. The join part shows only where joining is offered.
/// </summary>
public class UIPopupGuildProfile : UIPopupBase
{
	private static UIPopupGuildProfile _instance;

	public UILabel lblTitle;
	public UISprite sprGuildIcon;
	public UILabel lblGuildName;
	public UILabel lblGuildMasterUserName;
	public UILabel lblGuildLevel;
	public UILabel lblGuildDesc;
	public UILabel lblGuildMemberCountText;
	public UILabel lblGuildMemberCount;
	public UILabel lblWeeklyGXPText;
	public UILabel lblWeeklyGXP;
	public UILabel lblRequireLevelText;
	public UILabel lblRequireLevel;
	public UILabel lblJoinTypeText;
	public UILabel lblJoinType;
	public UILabel lblGuildIDText;
	public UILabel lblGuildID;
	public GameObject objJoin;

	public static UIPopupGuildProfile instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = ResourceManager.instance.LoadResource<UIPopupGuildProfile>("UIPopup/UIPopupGuildProfile");
			}
			return _instance;
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		_instance = null;
	}

	public void Open(GuildData data_p, bool isJoinable_p)
	{
		Open();

		lblTitle.text = TextDataManager.instance.GetText("POPUP_GUILD_PROFILE_TITLE");
		lblGuildMemberCountText.text = TextDataManager.instance.GetText("POPUP_GUILD_PROFILE_GUILD_MEMBER_COUNT");
		lblWeeklyGXPText.text = TextDataManager.instance.GetText("POPUP_GUILD_PROFILE_WEEKLY_GXP");
		lblRequireLevelText.text = TextDataManager.instance.GetText("POPUP_GUILD_PROFILE_JOIN_CONDITION");
		lblJoinTypeText.text = TextDataManager.instance.GetText("POPUP_GUILD_PROFILE_JOIN_TYPE");
		lblGuildIDText.text = TextDataManager.instance.GetText("POPUP_GUILD_PROFILE_GUILD_ID");

		sprGuildIcon.spriteName = GuildData.GetGuildIconSpriteName(data_p.guildIcon);
		lblGuildName.text = data_p.guildName;
		// The master lookup is checked for null, so a guild without master data shows an empty
		// name instead of failing.
		lblGuildMasterUserName.text = data_p.GetGuildMasterData() != null ? data_p.GetGuildMasterData().userName : string.Empty;
		lblGuildLevel.text = data_p.guildLevel.ToString();
		lblGuildDesc.text = data_p.guildDesc;
		// The count is shown against the shared cap, e.g. 12 members read "12 / " followed by
		// MAX_GUILD_MEMBER_COUNT.
		lblGuildMemberCount.text = string.Format("{0} / {1}", data_p.GetGuildMemberCount(), GuildData.MAX_GUILD_MEMBER_COUNT);
		lblWeeklyGXP.text = Util.GetCommaString(data_p.weeklyGXP);
		lblRequireLevel.text = data_p.requireLevel.ToString();
		lblJoinType.text = data_p.GetGuildJoinTypeText();
		lblGuildID.text = data_p.guildID;
		// The caller alone decides whether the join part shows; nothing in the guild data is
		// consulted.
		objJoin.SetActive(isJoinable_p);
	}
}
