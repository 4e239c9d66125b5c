using UnityEngine;

/// <summary>
/// Base of the global overlays (notices, web view, card opening, unlock) shown over the lobby and
/// the game alike. The back key closes the one opened last.
/// </summary>
public class UIGlobalBase : MonoBehaviour {

	public		UICustomButton			btnClose;

	protected	virtual		void		OnDestroy					()								{
		InputManager.RemovePopup			(this);
		btnClose							= null;
	}

	protected	virtual		void		Start						()								{
		if (btnClose != null) {
			btnClose.SetDelegateOnClick		(OnClickClose);
		}
	}

	void						OnClickClose				(GameObject go)					{
		Close								();
	}

	protected	void			Open						()								{
		gameObject.SetActive				(true);

		InputManager.AddPopup				(this);
	}

	protected	virtual		void		Close						()								{
		gameObject.SetActive				(false);

		InputManager.RemovePopup			(this);
	}

	public		virtual		void		CloseByEscape				()								{
		Close								();
	}
}
