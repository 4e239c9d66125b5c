using UnityEngine;

/// <summary>
/// Easing curves and degree-based trigonometry shared by the UI and game objects.
/// The easing functions take the elapsed seconds, the start value, the change (not the end
/// value), the ease strength and the duration. Strength 0 is linear, 1 quadratic, 2 cubic.
/// </summary>
public static class MathDatas
{
	public enum EASING
	{
		LINEAR,
		IN,
		OUT,
		IN_OUT,
	}

	static float Rate(float time_p, float totalSec_p)
	{
		if (totalSec_p <= 0f)
		{
			return 1f;
		}
		return Mathf.Clamp01(time_p / totalSec_p);
	}

	public static float easeIn(float time_p, float start_p, float change_p, float ease_p, float totalSec_p)
	{
		return start_p + change_p * Mathf.Pow(Rate(time_p, totalSec_p), 1f + ease_p);
	}

	public static float easeOut(float time_p, float start_p, float change_p, float ease_p, float totalSec_p)
	{
		return start_p + change_p * (1f - Mathf.Pow(1f - Rate(time_p, totalSec_p), 1f + ease_p));
	}

	public static float easeInOut(float time_p, float start_p, float change_p, float ease_p, float totalSec_p)
	{
		float rate = Rate(time_p, totalSec_p);
		if (rate < 0.5f)
		{
			return start_p + change_p * 0.5f * Mathf.Pow(rate * 2f, 1f + ease_p);
		}
		return start_p + change_p * (1f - 0.5f * Mathf.Pow((1f - rate) * 2f, 1f + ease_p));
	}

	/// <summary>Overshoots the end by an amount that grows with ease_p, then settles on it.</summary>
	public static float easeOutBack(float time_p, float start_p, float change_p, float ease_p, float totalSec_p)
	{
		float overshoot = 1.70158f * ease_p;
		float t = Rate(time_p, totalSec_p) - 1f;
		return start_p + change_p * (t * t * ((overshoot + 1f) * t + overshoot) + 1f);
	}

	public static float Ease(EASING easing_p, float time_p, float start_p, float change_p, float totalSec_p)
	{
		switch (easing_p)
		{
		case EASING.IN:
			return easeIn(time_p, start_p, change_p, 1f, totalSec_p);
		case EASING.OUT:
			return easeOut(time_p, start_p, change_p, 1f, totalSec_p);
		case EASING.IN_OUT:
			return easeInOut(time_p, start_p, change_p, 1f, totalSec_p);
		}
		return start_p + change_p * Rate(time_p, totalSec_p);
	}

	public static float Sin(float degree_p)
	{
		return Mathf.Sin(degree_p * Mathf.Deg2Rad);
	}

	public static float Cos(float degree_p)
	{
		return Mathf.Cos(degree_p * Mathf.Deg2Rad);
	}

	public static float Abs(float value_p)
	{
		return value_p < 0f ? -value_p : value_p;
	}
}
