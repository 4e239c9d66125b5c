using UnityEngine;

/// <summary>
/// The special mode's theme run screen: the running theme, the player's place and best score in
/// it, the time left, the start (UIPopupSpecialTicket once the tickets are spent) and the past
/// theme runs (UIPopupThemaHistory).
/// </summary>
public class UIThemaPanel : UIPanelBase
{
	public UILabel lblTitle;
	public UILabel lblDesc;
	public UISprite sprIcon;
	public UILabel lblRank;
	public UILabel lblBestScore;
	public UITimer uiTimer;
	public UICustomButton btnStart;
	public UICustomButton btnHistory;

	protected override void OnDestroy()
	{
		base.OnDestroy();
		lblTitle = null;
		lblDesc = null;
		sprIcon = null;
		lblRank = null;
		lblBestScore = null;
		uiTimer = null;
		btnStart = null;
		btnHistory = null;
	}

	protected override void Start()
	{
		base.Start();
		btnStart.SetDelegateOnClick(OnClickStart);
		btnHistory.SetDelegateOnClick(OnClickHistory);
	}

	public void Open()
	{
		base.Open();
		ThemaRunInfoData info = GameData.themaRunInfoData;
		bool isOpen = info != null && info.state == "OPEN";
		lblTitle.text = info != null ? info.GetTitle() : TextDataManager.instance.GetText("UI_SPECIAL_THEMA");
		lblDesc.text = info != null ? info.GetDesc() : string.Empty;
		sprIcon.spriteName = info != null ? info.GetThemaIconSpriteName() : string.Empty;
		lblRank.text = info != null ? string.Format(TextDataManager.instance.GetText("POPUP_THEMA_HISTORY_RANK"), info.ranking) : string.Empty;
		lblBestScore.text = info != null ? Util.GetCommaString(info.bestScore) : string.Empty;
		uiTimer.Init(info != null ? info.leftSec - (int)Time.realtimeSinceStartup : 0, null);
		btnStart.gameObject.SetActive(isOpen);
		btnStart.SetBtnText(TextDataManager.instance.GetText("TEXT_COMMON_START"));
		btnHistory.SetBtnText(TextDataManager.instance.GetText("POPUP_THEMA_HISTORY_TITLE"));
	}

	private void OnClickStart(GameObject go)
	{
		// -1 tickets: no limit.
		if (GameData.specialTicket == 0)
		{
			UIPopupSpecialTicket.instance.Open();
		}
		else
		{
			StartSingleGame();
		}
	}

	private void OnClickHistory(GameObject go)
	{
		WebServer.instance.SendThemeRunHistory(() => UIPopupThemaHistory.instance.Open());
	}

	public void StartSingleGame()
	{
		// A theme runs on the stage of its code (GameMap/STAGE_1 is the forest).
		GamePlay.StartGame("THEMA_RUN", "STAGE_" + GameData.themaRunInfoData.GetThemaCode());
	}
}
