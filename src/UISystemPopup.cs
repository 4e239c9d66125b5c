using UnityEngine;

/// <summary>
/// The message box over everything: a text with an OK button, or with Cancel and OK. The box is
/// hidden before a button's callback runs, so the callback may open the next one. The back key
/// presses Cancel, or OK when it is the only button.
/// </summary>
public class UISystemPopup : MonoBehaviour {

	public		const		int			POPUP_DEPTH					= 200;

	private		static		UISystemPopup	_instance;

	/// <summary>
	/// Made on first use under SystemPopupManager, so it lasts across scenes.
	/// </summary>
	public		static		UISystemPopup	instance
	{
		get
		{
			if (_instance == null)
			{
				_instance					= ResourceManager.instance.LoadResource<UISystemPopup>("UISystem/UISystemPopup");
				if (SystemPopupManager.instance != null)
				{
					_instance.transform.parent		= SystemPopupManager.instance.transform;
					_instance.transform.localPosition	= Vector3.zero;
					_instance.transform.localScale	= Vector3.one;
				}
				_instance.pnlPopup.depth	= POPUP_DEPTH;
				_instance.gameObject.SetActive	(false);
			}
			return _instance;
		}
	}

	public		UIPanel					pnlPopup;
	public		UILabel					lblText;
	public		UICustomButton			btnOk;
	public		UILabel					lblOkText;
	public		UICustomButton			btnCancel;
	public		UILabel					lblCancelText;

	private		OnClickSystemButton		onClickOk;
	private		OnClickSystemButton		onClickCancel;

	public		delegate	void		OnClickSystemButton			();

//================================================================================
// Unity 
//================================================================================

	void						OnDestroy					()								{
		InputManager.RemovePopup			(this);
		_instance							= null;

		pnlPopup							= null;
		lblText								= null;
		btnOk								= null;
		lblOkText							= null;
		btnCancel							= null;
		lblCancelText						= null;

		onClickOk							= null;
		onClickCancel						= null;
	}

	void						Awake						()								{
		btnOk.SetDelegateOnClick			(OnClickOk);
		btnCancel.SetDelegateOnClick		(OnClickCancel);
	}

//================================================================================
// Event listener 
//================================================================================

	void						OnClickOk					(GameObject go)					{
		OnClickSystemButton		callback	= onClickOk;
		Close								();

		if (callback != null) {
			callback						();
		}
	}

	void						OnClickCancel				(GameObject go)					{
		OnClickSystemButton		callback	= onClickCancel;
		Close								();

		if (callback != null) {
			callback						();
		}
	}

	public		void			CloseByEscape				()								{
		if (btnCancel.gameObject.activeSelf) {
			OnClickCancel					(null);
		}
		else {
			OnClickOk						(null);
		}
	}

//================================================================================
// Open 
//================================================================================

	public		void			Open						(string text_p)					{
		Open								(text_p, null);
	}

	/// <summary>
	/// One OK button.
	/// </summary>
	public		void			Open						(string text_p, OnClickSystemButton onClickOk_p)	{
		Show								(text_p, UICustomButton.DEFAULT_SOUND, false, null, onClickOk_p);
	}

	/// <summary>
	/// Cancel and OK.
	/// </summary>
	public		void			Open						(string text_p, OnClickSystemButton onClickCancel_p, OnClickSystemButton onClickOk_p)	{
		Show								(text_p, UICustomButton.DEFAULT_SOUND, true, onClickCancel_p, onClickOk_p);
	}

	/// <summary>
	/// Cancel and OK, OK playing the given sound (a purchase, say).
	/// </summary>
	public		void			Open						(string text_p, string okSound_p, OnClickSystemButton onClickCancel_p, OnClickSystemButton onClickOk_p)	{
		Show								(text_p, okSound_p, true, onClickCancel_p, onClickOk_p);
	}

	void						Show						(string text_p, string okSound_p, bool isTwoButtons_p, OnClickSystemButton onClickCancel_p, OnClickSystemButton onClickOk_p)	{
		gameObject.SetActive				(true);

		onClickOk							= onClickOk_p;
		onClickCancel						= onClickCancel_p;

		lblText.text						= text_p;
		lblOkText.text						= TextDataManager.instance.GetSystemText("POPUP_SYSTEM_OK");
		lblCancelText.text					= TextDataManager.instance.GetSystemText("POPUP_SYSTEM_CANCEL");

		btnOk.SetPlaySound					(okSound_p);
		btnCancel.gameObject.SetActive		(isTwoButtons_p);

		// Two buttons sit side by side under the text; one is centred.
		float			buttonY				= lblText.transform.localPosition.y - lblText.height * 0.5f - 60f;
		btnCancel.transform.localPosition	= new Vector3(-110f, buttonY, 0f);
		btnOk.transform.localPosition		= new Vector3(isTwoButtons_p ? 110f : 0f, buttonY, 0f);

		InputManager.AddPopup				(this);
	}

	void						Close						()								{
		gameObject.SetActive				(false);

		InputManager.RemovePopup			(this);
	}
}
