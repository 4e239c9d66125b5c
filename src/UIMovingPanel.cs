using System.Collections;
using UnityEngine;

/// <summary>
/// Slides itself from one local position to another with an easing curve, then runs the callback.
/// A new Move or StopImmediate ends the slide under way.
/// </summary>
public class UIMovingPanel : MonoBehaviour {

	public		delegate	void		OnCompleteMove				();

	private		Vector3					startPos;
	private		Vector3					goalPos;
	private		float					totalSec;
	private		MathDatas.EASING		easing;
	private		float					ease;
	private		OnCompleteMove			onCompleteMove;

	void						OnDestroy					()								{
		onCompleteMove						= null;
	}

	/// <summary>
	/// ease_p is the curve's strength (0 straight, 1 quadratic, 2 cubic).
	/// </summary>
	public		void			Move						(Vector3 start_p, Vector3 goal_p, float totalSec_p, MathDatas.EASING easing_p, float ease_p = 1f, OnCompleteMove onCompleteMove_p = null)	{
		StopImmediate						();

		startPos							= start_p;
		goalPos								= goal_p;
		totalSec							= totalSec_p;
		easing								= easing_p;
		ease								= ease_p;
		onCompleteMove						= onCompleteMove_p;

		transform.localPosition				= start_p;

		StartCoroutine						("MoveProcess");
	}

	public		void			StopImmediate				()								{
		StopCoroutine						("MoveProcess");
	}

	IEnumerator					MoveProcess					()								{
		float			startTime			= Time.time;

		while (Time.time - startTime < totalSec) {
			float		rate				= GetRate(Time.time - startTime);
			transform.localPosition			= startPos + (goalPos - startPos) * rate;
			yield return null;
		}

		transform.localPosition				= goalPos;

		if (onCompleteMove != null) {
			onCompleteMove					();
		}
	}

	float						GetRate						(float time_p)					{
		switch (easing) {
		case MathDatas.EASING.IN:		return MathDatas.easeIn(time_p, 0f, 1f, ease, totalSec);
		case MathDatas.EASING.OUT:		return MathDatas.easeOut(time_p, 0f, 1f, ease, totalSec);
		case MathDatas.EASING.IN_OUT:	return MathDatas.easeInOut(time_p, 0f, 1f, ease, totalSec);
		}
		return MathDatas.easeIn(time_p, 0f, 1f, 0f, totalSec);
	}
}
