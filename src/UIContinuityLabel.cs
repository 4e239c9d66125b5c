/*
 * Shows a number on a label and slides it toward a target value in short linear tweens. SetToScore
 * only records the target. Each call to RefreshToScoreProcess moves the displayed value nowScore
 * one step and rewrites the label. A new tween starts only when the target changes, and at least
 * 0.1 s after the last one began, so quick updates merge into fewer animations. RefreshToSocre
 * writes the label directly, without changing nowScore.
 */
using UnityEngine;

public class UIContinuityLabel : MonoBehaviour
{
	public UILabel continuityLabel;

	private float nowScore;

	private float targetScore;

	private float lastTargetScore;

	private float startScore;

	private float endScore;

	private float startTime;

	private float endTime;

	private float timeRate;

	private bool isMoving;

	private float totalSec = 0.25f;

	private void OnDestroy()
	{
		continuityLabel = null;
	}

	public void Init()
	{
		continuityLabel.text = "0";
		startScore = 0f;
		endScore = 0f;
		endTime = 0f;
		targetScore = 0f;
		lastTargetScore = 0f;
	}

	public void SetToScore(float toScore_p)
	{
		targetScore = toScore_p;
	}

	public void RefreshToScoreProcess()
	{
		// A changed target waits while the time is within 0.1 s of the last start. The next call
		// after that picks up the latest target.
		if (targetScore != lastTargetScore && GamePlay.time > startTime + 0.1f)
		{
			startScore = nowScore;
			endScore = targetScore;
			totalSec = 0.21f;
			startTime = GamePlay.time;
			endTime = startTime + totalSec;
			lastTargetScore = targetScore;
			isMoving = true;
		}
		if (isMoving)
		{
			if (GamePlay.time < endTime)
			{
				timeRate = (GamePlay.time - startTime) / totalSec;
				nowScore = Mathf.Lerp(startScore, endScore, timeRate);
			}
			else if (nowScore != endScore)
			{
				nowScore = endScore;
				isMoving = false;
			}
			continuityLabel.text = Util.GetCommaString(Mathf.RoundToInt(nowScore));
		}
	}

	public void RefreshToSocre(float toScore_p)
	{
		continuityLabel.text = Util.GetCommaString(Mathf.RoundToInt(toScore_p));
	}

	public float GetTargetScore()
	{
		return targetScore;
	}

	public void SetNowScore(float nowScore_p)
	{
		nowScore = nowScore_p;
	}
}
