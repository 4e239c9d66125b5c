using UnityEngine;

/// <summary>
/// Unlocking the shown locked object: by its unlock mission when it has one, otherwise with the
/// cards it takes. The button works once the mission is done or the cards are held.
/// </summary>
public class UICampUnlock : MonoBehaviour
{
	public UILabel lblDesc;
	public UISlider sldProgress;
	public UILabel lblProgress;
	public UICustomButton btnUnlock;
	public UILabel lblUnlock;

	private ObjectBaseData objData;

	private void OnDestroy()
	{
		lblDesc = null;
		sldProgress = null;
		lblProgress = null;
		btnUnlock = null;
		lblUnlock = null;
		objData = null;
	}

	private void Start()
	{
		btnUnlock.SetDelegateOnClick(OnClickUnlock);
	}

	private void OnClickUnlock(GameObject go)
	{
		WebServer.instance.SendUnlockObject(objData.id, OnCompleteUnlock);
	}

	private void OnCompleteUnlock()
	{
		Lobby.instance.RefreshMenuDatas();
		Lobby.instance.uiCampPanel.RefreshDatasAfterUnlock(objData.id);
	}

	public void RefreshData(ObjectBaseData data_p)
	{
		objData = data_p;
		gameObject.SetActive(true);

		UnlockMissionData mission;
		int progress = data_p.cardCount, goal = data_p.GetLevelUpRequireCardCount();
		if (GameData.unlockMissionDatas.TryGetValue(data_p.id, out mission))
		{
			lblDesc.text = mission.GetUnlockMissionDesc();
			progress = mission.progress;
			goal = mission.goal;
		}
		else
		{
			lblDesc.text = TextDataManager.instance.GetText("UI_CAMP_UNLOCK_CARD_DESC", goal);
		}
		sldProgress.value = goal > 0 ? (float)progress / goal : 1f;
		lblProgress.text = string.Format("{0}/{1}", progress, goal);
		lblUnlock.text = TextDataManager.instance.GetText("UI_CAMP_UNLOCK");
		btnUnlock.isEnabled = progress >= goal;
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}
}
