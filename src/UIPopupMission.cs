using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The missions popup: the daily missions or the achievements (its two tabs), one a row with its
/// progress and reward, and a receive button while its reward can be claimed; guild missions are the
/// guild's.
/// </summary>
public class UIPopupMission : UIPopupBase
{
	public enum MissionType
	{
		DAILY,
		ACHIEVEMENT,
	}

	private const float ROW_HEIGHT = 60f;

	private static UIPopupMission _instance;

	public static UIPopupMission instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = ResourceManager.instance.LoadResource<UIPopupMission>("UIPopup/UIPopupMission");
			}
			return _instance;
		}
	}

	public UILabel lblTitle;
	public UICustomToggle tgDaily;
	public UICustomToggle tgAchievement;
	public List<UILabel> lblMissions;
	public List<UICustomButton> btnReceives;

	private MissionType missionType;

	protected override void OnDestroy()
	{
		base.OnDestroy();
		_instance = null;
	}

	protected override void Start()
	{
		base.Start();

		tgDaily.SetDelegateOnClick(go => RefreshMissions(MissionType.DAILY));
		tgAchievement.SetDelegateOnClick(go => RefreshMissions(MissionType.ACHIEVEMENT));
	}

	public void Open(MissionType type_p)
	{
		base.Open();

		lblTitle.text = TextDataManager.instance.GetText("POPUP_MENU_MISSION");
		tgDaily.SetBtnText(TextDataManager.instance.GetText("POPUP_MISSION_TAB_DAILY"));
		tgAchievement.SetBtnText(TextDataManager.instance.GetText("POPUP_MISSION_TAB_ACHIEVEMENT"));
		RefreshMissions(type_p);
	}

	/// <summary>
	/// A row: the mission's text, progress/goal, its reward, and whether it can be claimed or was.
	/// </summary>
	private void RefreshMissions(MissionType type_p)
	{
		missionType = type_p;
		tgDaily.SetToggle(type_p == MissionType.DAILY);
		tgAchievement.SetToggle(type_p == MissionType.ACHIEVEMENT);

		Dictionary<string, MissionData> datas = type_p == MissionType.DAILY ? MissionManager.instance.missionDatas : MissionManager.instance.achievementDatas;
		List<MissionData> missions = new List<MissionData>(datas.Values).FindAll(x => x.IsGuildMission() == false);
		missions.Sort((x, y) => string.CompareOrdinal(x.id, y.id));

		UIUtil.FillRows(lblMissions, missions.Count, ROW_HEIGHT);
		UIUtil.FillRows(btnReceives, missions.Count, ROW_HEIGHT);
		for (int i = 0; i < missions.Count; ++i)
		{
			MissionData mission = missions[i];
			string state = mission.isCompleted ? "POPUP_MISSION_DONE" : mission.isReceptible ? "POPUP_MISSION_RECEPTIBLE" : "POPUP_MISSION_ONGOING";
			lblMissions[i].text = string.Format("{0} {1}/{2} {3} {4} - {5}", mission.GetMissionDesc(), mission.progress, mission.goal, UIUtil.GetCurrencyText(mission.rewardType), mission.rewardValue, TextDataManager.instance.GetText(state));
			btnReceives[i].gameObject.SetActive(mission.isReceptible);
			btnReceives[i].SetDelegateOnClick(go => OnClickReceive(mission));
		}
	}

	private void OnClickReceive(MissionData mission_p)
	{
		if (missionType == MissionType.DAILY)
		{
			WebServer.instance.SendReceiveMissionReward(mission_p.uniqueId, OnCompleteReceive);
		}
		else
		{
			WebServer.instance.SendReceiveAchievementReward(mission_p.uniqueId, OnCompleteReceive);
		}
	}

	/// <summary>
	/// The reward came: the rows, the currencies and the menu's badges follow.
	/// </summary>
	private void OnCompleteReceive()
	{
		RefreshMissions(missionType);
		UIPopupMenu.instance.RefreshBadges();
		Lobby.instance.RefreshMenuDatas();
		if (GameData.isChangedCurrency)
		{
			UIGlobalCurrency.instance.OpenWithCenterNotice();
		}
	}
}
