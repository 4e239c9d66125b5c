using System.Collections;
using UnityEngine;

/// <summary>
/// The championship result's figures: the score counts up (a new best shows the best sign), then
/// the gold, then the bonus rate and the gold with its bonus; then the result is told.
/// </summary>
public class UIResultChampionshipScore : MonoBehaviour
{
	public delegate void OnCompleteProgress();

	public const float SCORE_SEC = 1f;
	public const float GOLD_SEC = 0.5f;

	public UILabel lblScoreText;
	public UIResultContinuityLabel lblScore;
	public UILabel lblBestScore;
	public GameObject objNewRecord;
	public UILabel lblGoldText;
	public UIResultContinuityLabel lblGold;
	public UILabel lblBonus;

	void OnDestroy()
	{
		lblScoreText = null;
		lblScore = null;
		lblBestScore = null;
		objNewRecord = null;
		lblGoldText = null;
		lblGold = null;
		lblBonus = null;
	}

	/// <summary>
	/// totalBonus_p: the gold bonus in whole percent.
	/// </summary>
	public void StartProgress(float totalScore_p, float bestRecord_p, float baseGold_p, float bonusGold_p, float totalBonus_p, OnCompleteProgress onComplete_p)
	{
		StopAllCoroutines();
		StartCoroutine(Progress(totalScore_p, bestRecord_p, baseGold_p, bonusGold_p, totalBonus_p, onComplete_p));
	}

	IEnumerator Progress(float totalScore_p, float bestRecord_p, float baseGold_p, float bonusGold_p, float totalBonus_p, OnCompleteProgress onComplete_p)
	{
		lblScoreText.text = TextDataManager.instance.GetText("RESULT_STORY_SCORE");
		lblGoldText.text = TextDataManager.instance.GetText("RESULT_STORY_GOLD");
		lblBestScore.text = Util.GetCommaString(Mathf.Max(totalScore_p, bestRecord_p));
		objNewRecord.SetActive(false);
		lblBonus.gameObject.SetActive(false);
		lblScore.Init(0f, string.Empty);
		lblGold.Init(0f, string.Empty);

		lblScore.StartScoring(totalScore_p, SCORE_SEC);
		yield return new WaitForSeconds(SCORE_SEC);
		objNewRecord.SetActive(totalScore_p > bestRecord_p);

		lblGold.StartScoring(baseGold_p, GOLD_SEC);
		yield return new WaitForSeconds(GOLD_SEC);
		if (totalBonus_p > 0f)
		{
			lblBonus.text = string.Format("{0} +{1}%", TextDataManager.instance.GetText("RESULT_CHAMPIONSHIP_BONUS"), totalBonus_p);
			lblBonus.gameObject.SetActive(true);
			lblGold.StartScoring(baseGold_p + bonusGold_p, GOLD_SEC);
			yield return new WaitForSeconds(GOLD_SEC);
		}
		onComplete_p();
	}
}
