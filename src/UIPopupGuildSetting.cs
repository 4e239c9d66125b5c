/*
 * OpenGuildSetting copies the guild's join type and required level into local fields. The buttons
 * change those fields and RefreshSetting redraws them, and nothing is sent before Save. Save sends
 * the guild's id, the description from the input, the join type and the level. Its callback closes
 * the popup and reopens the guild window through the lobby. The instance is loaded on first access
 * and cleared in OnDestroy.
 */
using UnityEngine;

/// <summary>
/// The guild's settings, for its master and managers: description, joining (free or by
/// approval) and the level asked of those who join. Saving sends them and shows the guild window
/// again with what the server keeps.
/// </summary>
public class UIPopupGuildSetting : UIPopupBase
{
	private const string JOIN_TYPE_FREE = "FREE";
	private const string JOIN_TYPE_APPROVAL = "APPROVAL";

	private static UIPopupGuildSetting _instance;

	public UILabel lblTitle;
	public UILabel lblDescText;
	public UIInput inputDesc;
	public UILabel lblJoinTypeText;
	public UICustomButton btnJoinType;
	public UILabel lblJoinType;
	public UILabel lblRequireLevelText;
	public UICustomButton btnRequireLevelDown;
	public UICustomButton btnRequireLevelUp;
	public UILabel lblRequireLevel;
	public UICustomButton btnSave;
	public UILabel lblSaveText;

	private GuildData guildData;
	private string guildType;
	private int requireLevel;

	public static UIPopupGuildSetting instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = ResourceManager.instance.LoadResource<UIPopupGuildSetting>("UIPopup/UIPopupGuildSetting");
			}
			return _instance;
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		_instance = null;
	}

	protected override void Start()
	{
		base.Start();

		btnJoinType.SetDelegateOnClick(OnClickJoinType);
		btnRequireLevelDown.SetDelegateOnClick(OnClickRequireLevelDown);
		btnRequireLevelUp.SetDelegateOnClick(OnClickRequireLevelUp);
		btnSave.SetDelegateOnClick(OnClickSave);
	}

	public void OpenGuildSetting(GuildData data_p)
	{
		Open();

		guildData = data_p;
		guildType = data_p.guildType;
		requireLevel = data_p.requireLevel;

		lblTitle.text = TextDataManager.instance.GetText("POPUP_GUILD_SETTING_TITLE");
		lblDescText.text = TextDataManager.instance.GetText("POPUP_GUILD_SETTING_DESC");
		lblJoinTypeText.text = TextDataManager.instance.GetText("POPUP_GUILD_PROFILE_JOIN_TYPE");
		lblRequireLevelText.text = TextDataManager.instance.GetText("POPUP_GUILD_PROFILE_JOIN_CONDITION");
		lblSaveText.text = TextDataManager.instance.GetText("POPUP_GUILD_SETTING_SAVE");
		inputDesc.value = data_p.guildDesc;
		RefreshSetting();
	}

	private void RefreshSetting()
	{
		// The label key is built from the type, e.g. FREE reads TEXT_GUILD_JOIN_TYPE_FREE.
		lblJoinType.text = TextDataManager.instance.GetText("TEXT_GUILD_JOIN_TYPE_" + guildType);
		lblRequireLevel.text = requireLevel.ToString();
	}

	private void OnClickJoinType(GameObject go)
	{
		// Any type other than FREE, APPROVAL included, switches to FREE.
		guildType = guildType == JOIN_TYPE_FREE ? JOIN_TYPE_APPROVAL : JOIN_TYPE_FREE;
		RefreshSetting();
	}

	private void OnClickRequireLevelDown(GameObject go)
	{
		// The level never goes below 1: pressing down at 1 keeps it at 1.
		requireLevel = Mathf.Max(1, requireLevel - 1);
		RefreshSetting();
	}

	private void OnClickRequireLevelUp(GameObject go)
	{
		requireLevel++;
		RefreshSetting();
	}

	private void OnClickSave(GameObject go)
	{
		// The working copies are sent, and guildData itself is not changed in this class.
		WebServer.instance.SendChangeGuildInfo(guildData.guildID, inputDesc.value, guildType, requireLevel, OnCompleteSave);
	}

	private void OnCompleteSave()
	{
		Close();
		Lobby.instance.GoGuild();
	}
}
