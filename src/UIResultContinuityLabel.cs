using UnityEngine;

/// <summary>
/// A result's number that counts up to its value over a time, with the same text after it.
/// </summary>
public class UIResultContinuityLabel : MonoBehaviour
{
	public delegate void OnCompleteScoring();

	public UILabel lblValue;

	private string suffix = string.Empty;
	private float nowValue;
	private float startValue;
	private float endValue;
	private float startTime;
	private float totalSec;
	private bool isScoring;
	private OnCompleteScoring onComplete;

	void OnDestroy()
	{
		lblValue = null;
		onComplete = null;
	}

	public void Init(float value_p, string suffix_p)
	{
		suffix = suffix_p;
		isScoring = false;
		SetValue(value_p);
	}

	/// <summary>
	/// Counts from the value shown to value_p in sec_p, then calls onComplete_p.
	/// </summary>
	public void StartScoring(float value_p, float sec_p, OnCompleteScoring onComplete_p = null)
	{
		startValue = nowValue;
		endValue = value_p;
		startTime = Time.time;
		totalSec = sec_p;
		onComplete = onComplete_p;
		isScoring = true;
	}

	void Update()
	{
		if (isScoring == false)
		{
			return;
		}
		float rate = totalSec > 0f ? (Time.time - startTime) / totalSec : 1f;
		SetValue(Mathf.Lerp(startValue, endValue, rate));
		if (rate >= 1f)
		{
			isScoring = false;
			if (onComplete != null)
			{
				onComplete();
			}
		}
	}

	void SetValue(float value_p)
	{
		nowValue = value_p;
		lblValue.text = Util.GetCommaString(Mathf.RoundToInt(value_p)) + suffix;
	}
}
