/*
 * Shows the championship result. Open fills the labels, hides the next and pause buttons, stops
 * all sound and passes score and gold figures to uiScore. The next button appears only when
 * uiScore's completion callback fires. Both the next button and escape close the screen and load
 * the lobby.
 */
using UnityEngine;

public class UIResultChampionship : UIResultBase
{
	public UILabel lblTitleText;
	public UICustomButton btnNext;
	public UILabel lblNext;
	public UIResultChampionshipScore uiScore;

	protected override void OnDestroy()
	{
		base.OnDestroy();

		lblTitleText = null;
		btnNext = null;
		lblNext = null;
		uiScore = null;
	}

	private void Start()
	{
		btnNext.SetDelegateOnClick(OnClickNext);
	}

	private void  OnClickNext(GameObject go)
	{
		Close();
		SceneManager.instance.LoadLobbyScene(SceneManager.LOADING_TYPE.NORMAL);
	}

	public override void Open()
	{
		base.Open();

		Refresh3DCamearasFOV();

		float totalScore = GamePlay.instance.scoreData.GetTotalScore();
		float myBestRecord = GameData.myChampionshipBestScore;
		float baseGold = GamePlay.instance.scoreData.GetBaseGold();
		float bonusGold = GamePlay.instance.scoreData.GetBonusGold();
		// The gold bonus is turned into a whole percentage, e.g. 0.25 gives 25.
		float totalBonus = Mathf.RoundToInt(GamePlay.instance.CalculateAllGoldBonuses() * 100);

		lblTitleText.text = TextDataManager.instance.GetText("RESULT_CHAMPIONSHIP_TITLE");
		lblNext.text = TextDataManager.instance.GetText("RESULT_STORY_NEXT");
		// Hidden until OnCompleteScoreProcess runs after the score animation.
		btnNext.gameObject.SetActive(false);

		if (UIGamePlayBase.instance.uiCommon != null)
		{
			UIGamePlayBase.instance.uiCommon.HideBtnPause();
		}

		uiScore.StartProgress(totalScore, myBestRecord, baseGold, bonusGold, totalBonus, OnCompleteScoreProcess);

		if (InputManager.instance != null)
		{
			InputManager.instance.SetOnEscapeMethod(OnClickNext);
		}

		GamePlay.instance.audioManager.StopAllSound();
	}

	private void OnCompleteScoreProcess()
	{
		btnNext.gameObject.SetActive(true);
	}
}
