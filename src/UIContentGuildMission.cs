using UnityEngine;

/// <summary>
/// A guild mission in the mission tab: icon, description, progress towards the goal, the
/// GXP it gives and whether it is done; a finished one is received with its button.
/// </summary>
public class UIContentGuildMission : MonoBehaviour
{
	public UISprite sprIcon;
	public UILabel lblDesc;
	public UISlider sldProgress;
	public UILabel lblProgress;
	public UILabel lblRewardGXP;
	public GameObject objCompleted;
	public UICustomButton btnReceive;

	private MissionData _missionData;

	public MissionData missionData
	{
		get { return _missionData; }
	}

	void Start()
	{
		btnReceive.SetDelegateOnClick(OnClickReceive);
	}

	public void RefreshData(MissionData data_p)
	{
		gameObject.SetActive(true);
		_missionData = data_p;

		sprIcon.spriteName = data_p.missionIcon;
		lblDesc.text = data_p.GetMissionDesc();
		sldProgress.value = (float)data_p.progress / Mathf.Max(1, data_p.goal);
		lblProgress.text = string.Format("{0} / {1}", Mathf.Min(data_p.progress, data_p.goal), data_p.goal);
		lblRewardGXP.text = Util.GetCommaString(data_p.rewardGXP);
		objCompleted.SetActive(data_p.isCompleted);
		btnReceive.isEnabled = data_p.isReceptible;
	}

	void OnClickReceive(GameObject go)
	{
		MissionData received = _missionData;
		WebServer.instance.SendReceiveGuildMissionReward(received.uniqueId, () => GetComponentInParent<UIGuildPanel>().RefreshGuildMissionAfterReceive(received));
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}
}
