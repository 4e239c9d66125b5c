using UnityEngine;

/// <summary>
/// The project's button on NGUI's UIButton: one click delegate, a click sound and a pressed scale.
/// NGUI's touch reaches it as OnPress and OnClick; a button turned off with isEnabled takes none.
/// </summary>
public class UICustomButton : UIButton {

	public		const		string		DEFAULT_SOUND				= "SFX_COMMON_BUTTON";
	public		const		float		DEFAULT_PRESSED_SCALE		= 0.9f;

	private		UIEventListener.VoidDelegate
										onClickDelegate;
	private		string					playSound					= DEFAULT_SOUND;
	/// <summary>
	/// The scale the button shrinks to while held; 0 leaves it as it is (for buttons in scroll lists).
	/// </summary>
	private		float					pressedScale				= DEFAULT_PRESSED_SCALE;
	private		Vector3					releasedScale;
	private		bool					isPressed;

//================================================================================
// Unity 
//================================================================================

	protected	virtual		void		OnDestroy					()								{
		onClickDelegate						= null;
	}

	void						OnPress						(bool isPressed_p)				{
		if (isEnabled == false || pressedScale <= 0f || isPressed == isPressed_p) return;

		isPressed							= isPressed_p;

		if (isPressed_p) {
			releasedScale					= transform.localScale;
			transform.localScale			= releasedScale * pressedScale;
		}
		else {
			transform.localScale			= releasedScale;
		}
	}

	void						OnClick						()								{
		if (isEnabled == false) return;

		if (string.IsNullOrEmpty(playSound) == false && SystemPopupManager.instance != null) {
			SystemPopupManager.instance.audioManager.PlaySound(playSound);
		}

		if (onClickDelegate != null) {
			onClickDelegate					(gameObject);
		}
	}

//================================================================================
// Functions 
//================================================================================

	/// <summary>
	/// Replaces the click delegate; only the latest one runs.
	/// </summary>
	public		void			SetDelegateOnClick			(UIEventListener.VoidDelegate onClick_p)	{
		onClickDelegate						= onClick_p;
	}

	public		void			SetPlaySound				(string soundName_p)			{
		playSound							= soundName_p;
	}

	public		void			MuteButtonSound				()								{
		playSound							= null;
	}

	public		void			SetButtonPressedScale		(float scale_p = DEFAULT_PRESSED_SCALE)	{
		// A button let go of while held goes back to its size first.
		if (isPressed) OnPress(false);
		pressedScale						= scale_p;
	}

	/// <summary>
	/// Writes the text of the button's first label.
	/// </summary>
	public		void			SetBtnText					(string text_p)					{
		UILabel			label				= GetComponentInChildren<UILabel>(true);
		if (label != null) {
			label.text						= text_p;
		}
	}
}
