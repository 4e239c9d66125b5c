using UnityEngine;

/// <summary>
/// Base of the lobby and game popups. Each popup draws with its own camera; a popup opened later
/// gets a higher camera depth, so it covers the ones below. The back key closes the top one.
/// </summary>
public class UIPopupBase : MonoBehaviour {

	public		const		float		BASE_CAMERA_DEPTH			= 20f;

	private		static		int			openedCount					= 0;

	public		Camera					popupCamera;
	public		UICustomButton			btnClose;

	private		bool					isOpened;

//================================================================================
// Unity 
//================================================================================

	protected	virtual		void		OnDestroy					()								{
		if (isOpened) {
			isOpened						= false;
			--openedCount;
		}
		InputManager.RemovePopup			(this);

		popupCamera							= null;
		btnClose							= null;
	}

	protected	virtual		void		Start						()								{
		if (btnClose != null) {
			btnClose.SetDelegateOnClick		(OnClickClose);
		}
	}

	protected	void			OnClickClose				(GameObject go)					{
		Close								();
	}

//================================================================================
// Functions 
//================================================================================

	protected	void			Open						()								{
		gameObject.SetActive				(true);

		if (isOpened == false) {
			isOpened						= true;
			++openedCount;
		}
		popupCamera.depth					= BASE_CAMERA_DEPTH + openedCount;

		InputManager.AddPopup				(this);
	}

	protected	virtual		void		Close						()								{
		gameObject.SetActive				(false);

		if (isOpened) {
			isOpened						= false;
			--openedCount;
		}

		InputManager.RemovePopup			(this);
	}

	public		virtual		void		CloseByEscape				()								{
		Close								();
	}

	public		Camera			GetCamera					()								{
		return popupCamera;
	}

	public		float			GetCameraDepth				()								{
		return popupCamera.depth;
	}
}
