using UnityEngine;

/// <summary>
/// A countdown on one label, "hh:mm:ss" (hours go past 24). Init counts down in real time and runs
/// the callback once at zero; RefreshTimeOnce only shows a time.
/// </summary>
public class UITimer : MonoBehaviour {

	public		delegate	void		OnComplete					();

	public		UILabel					lblTime;

	private		OnComplete				onComplete;
	private		float					endTime;
	private		bool					isCounting;

	void						OnDestroy					()								{
		lblTime								= null;
		onComplete							= null;
	}

	void						Update						()								{
		if (isCounting == false) return;

		int				leftSec				= Mathf.CeilToInt(endTime - Time.realtimeSinceStartup);
		RefreshTimeOnce						(leftSec);

		if (leftSec <= 0) {
			isCounting						= false;

			if (onComplete != null) {
				onComplete					();
			}
		}
	}

	public		void			Init						(int leftSec_p, OnComplete onComplete_p)	{
		onComplete							= onComplete_p;
		endTime								= Time.realtimeSinceStartup + leftSec_p;
		isCounting							= true;

		RefreshTimeOnce						(leftSec_p);
	}

	public		void			RefreshTimeOnce				(int leftSec_p)					{
		int				sec					= Mathf.Max(0, leftSec_p);

		lblTime.text						= string.Format("{0:00}:{1:00}:{2:00}", sec / 3600, (sec / 60) % 60, sec % 60);
	}
}
