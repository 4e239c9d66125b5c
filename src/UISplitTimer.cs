using UnityEngine;

/// <summary>
/// A countdown with hours, minutes and seconds on labels of their own, each followed by its unit
/// word. The unit words come from the game text table, or from the system text table when set so
/// (popups shown before the game text is read). At zero the callback runs once.
/// </summary>
public class UISplitTimer : MonoBehaviour {

	public		delegate	void		OnComplete					();

	public		UILabel					lblHour;
	public		UILabel					lblHourText;
	public		UILabel					lblMinute;
	public		UILabel					lblMinuteText;
	public		UILabel					lblSecond;
	public		UILabel					lblSecondText;

	private		OnComplete				onComplete;
	private		bool					isUsingSystemText;
	private		float					endTime;
	private		bool					isCounting;

	void						OnDestroy					()								{
		lblHour								= null;
		lblHourText							= null;
		lblMinute							= null;
		lblMinuteText						= null;
		lblSecond							= null;
		lblSecondText						= null;
		onComplete							= null;
	}

	void						Update						()								{
		if (isCounting == false) return;

		int				leftSec				= Mathf.CeilToInt(endTime - Time.realtimeSinceStartup);
		RefreshTime							(leftSec);

		if (leftSec <= 0) {
			isCounting						= false;

			if (onComplete != null) {
				onComplete					();
			}
		}
	}

	public		void			SetUsingSystemText			(bool isUsingSystemText_p)		{
		isUsingSystemText					= isUsingSystemText_p;
	}

	public		void			Init						(int leftSec_p, OnComplete onComplete_p)	{
		onComplete							= onComplete_p;
		endTime								= Time.realtimeSinceStartup + leftSec_p;
		isCounting							= true;

		lblHourText.text					= GetUnitText("TEXT_TIMER_HOUR");
		lblMinuteText.text					= GetUnitText("TEXT_TIMER_MINUTE");
		lblSecondText.text					= GetUnitText("TEXT_TIMER_SECOND");

		RefreshTime							(leftSec_p);
	}

	string						GetUnitText					(string textId_p)				{
		return isUsingSystemText ? TextDataManager.instance.GetSystemText(textId_p) : TextDataManager.instance.GetText(textId_p);
	}

	void						RefreshTime					(int leftSec_p)					{
		int				sec					= Mathf.Max(0, leftSec_p);

		lblHour.text						= (sec / 3600).ToString("00");
		lblMinute.text						= ((sec / 60) % 60).ToString("00");
		lblSecond.text						= (sec % 60).ToString("00");
	}
}
