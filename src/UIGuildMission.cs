/*
 * RefreshData lists only the missions that have not timed out. It grows a pool of rows cloned from
 * the hidden template and disables the rows left over. StartScrollCloseAnimation restarts the
 * ScrollCloseProcess coroutine. That coroutine squashes the matching row's height to zero over
 * CLOSE_SEC and restores its scale so the row can be reused. It then rebuilds the list and calls
 * SetScrolling(false), which enables dragging again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The guild window's mission tab: the guild's missions still running. A received mission's row
/// closes before the list is refreshed, and the list cannot be dragged meanwhile.
/// </summary>
public class UIGuildMission : MonoBehaviour
{
	private const float CLOSE_SEC = 0.3f;

	public UILabel lblDesc;
	public GameObject objNoContents;
	public UILabel lblNoContents;
	public UIScrollView uiScrollView;
	public UICustomGrid uiCustomGrid;
	public UIContentGuildMission uiMissionSrc;

	private List<UIContentGuildMission> uiMissions = new List<UIContentGuildMission>();

	public void RefreshData()
	{
		List<MissionData> missionDatas = GameData.guildData.missionDatas.FindAll(x => x.isTimeOut == false);

		lblDesc.text = TextDataManager.instance.GetText("UI_GUILD_MISSION_DESC");
		lblNoContents.text = TextDataManager.instance.GetText("UI_GUILD_MISSION_NO_CONTENTS");
		objNoContents.SetActive(missionDatas.Count == 0);
		uiMissionSrc.gameObject.SetActive(false);

		while (uiMissions.Count < missionDatas.Count)
		{
			UIContentGuildMission uiMission = Instantiate(uiMissionSrc);
			uiMission.transform.parent = uiCustomGrid.transform;
			uiMission.transform.localScale = Vector3.one;
			uiMission.gameObject.name = "UIContentGuildMission: " + uiMissions.Count;
			uiMissions.Add(uiMission);
		}

		for (int i = 0; i < uiMissions.Count; i++)
		{
			if (i < missionDatas.Count)
				uiMissions[i].RefreshData(missionDatas[i]);
			else
				uiMissions[i].Disable();
		}

		uiCustomGrid.Reposition();
		uiScrollView.ResetPosition();
	}

	public void SetScrolling(bool isScrolling_p)
	{
		// The flag is inverted: true disables the scroll view so the list cannot be dragged, and
		// false enables it.
		uiScrollView.enabled = isScrolling_p == false;
	}

	public void StartScrollCloseAnimation(MissionData data_p)
	{
		// Stopping by name first keeps a single close animation running when missions are received
		// in quick succession. StopCoroutine by string can only find a coroutine that was started
		// by string.
		StopCoroutine("ScrollCloseProcess");
		StartCoroutine("ScrollCloseProcess", data_p);
	}

	private IEnumerator ScrollCloseProcess(MissionData data_p)
	{
		UIContentGuildMission uiMission = uiMissions.Find(x => x.gameObject.activeSelf && x.missionData.uniqueId == data_p.uniqueId);
		if (uiMission != null)
		{
			TweenScale.Begin(uiMission.gameObject, CLOSE_SEC, new Vector3(1.0f, 0.0f, 1.0f));
			yield return new WaitForSeconds(CLOSE_SEC);
			uiMission.transform.localScale = Vector3.one;
		}

		RefreshData();
		SetScrolling(false);
	}
}
