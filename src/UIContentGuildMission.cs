using UnityEngine;

/// <summary>
/// A guild mission in the mission tab: icon, description, progress towards the goal, the
/// GXP it gives and whether it is done.
/// </summary>
public class UIContentGuildMission : MonoBehaviour
{
	public UISprite sprIcon;
	public UILabel lblDesc;
	public UISlider sldProgress;
	public UILabel lblProgress;
	public UILabel lblRewardGXP;
	public GameObject objCompleted;

	private MissionData _missionData;

	public MissionData missionData
	{
		get { return _missionData; }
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
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}
}
