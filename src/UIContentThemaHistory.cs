/*
 * RefreshData binds a history record and fills the row. RefreshReward draws the reward text and
 * shows the button only while the record's isReceptible is true. A click sends the receive request
 * for the run's id. Its callback marks the record finished, redraws the reward part and refreshes
 * the lobby menus. Disable hides the row when its slot is unused.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One past theme run: its theme, the player's place and best score, and its reward, which the
/// button receives once.
/// </summary>
public class UIContentThemaHistory : MonoBehaviour
{
	public UISprite sprIcon;
	public UILabel lblTitle;
	public UILabel lblRank;
	public UILabel lblBestScore;
	public UILabel lblReward;
	public UICustomButton btnReward;

	private ThemaRunHistoryData historyData;

	void OnDestroy()
	{
		sprIcon = null;
		lblTitle = null;
		lblRank = null;
		lblBestScore = null;
		lblReward = null;
		btnReward = null;
		historyData = null;
	}

	void Start()
	{
		btnReward.SetDelegateOnClick(OnClickReward);
	}

	public void RefreshData(ThemaRunHistoryData historyData_p, int index_p)
	{
		historyData = historyData_p;
		gameObject.SetActive(true);
		sprIcon.spriteName = historyData_p.GetThemaIconSpriteName();
		lblTitle.text = historyData_p.GetTitle();
		lblRank.text = string.Format(TextDataManager.instance.GetText("POPUP_THEMA_HISTORY_RANK"), historyData_p.ranking);
		lblBestScore.text = Util.GetCommaString(historyData_p.bestScore);
		btnReward.SetBtnText(TextDataManager.instance.GetText("POPUP_THEMA_HISTORY_RECEIVE"));
		RefreshReward();
	}

	private void RefreshReward()
	{
		List<string> rewards = new List<string>();
		foreach (ThemaRunHistoryRewardData reward in historyData.rewardList)
		{
			rewards.Add(string.Format("{0} {1}", UIUtil.GetCurrencyText(reward.rewardType), Util.GetCommaString(reward.rewardCount)));
		}
		// Each reward becomes a currency text and a comma-grouped count, and the pieces are joined
		// with ", "; an empty list shows the no-reward text instead.
		lblReward.text = rewards.Count > 0 ? string.Join(", ", rewards.ToArray()) : TextDataManager.instance.GetText("POPUP_THEMA_HISTORY_NO_REWARD");
		btnReward.gameObject.SetActive(historyData.isReceptible);
	}

	private void OnClickReward(GameObject go)
	{
		WebServer.instance.SendReceiveThemeRunReward(historyData.themaRunId, OnCompleteReceiveReward);
	}

	private void OnCompleteReceiveReward()
	{
		// The record is updated before the redraw so that the button and text reflect the received
		// state.
		historyData.FinishReward();
		RefreshReward();
		Lobby.instance.RefreshMenuDatas();
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}
}
