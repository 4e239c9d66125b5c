using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps what is shown over every scene: the busy indicator (UILoading, under the global loading
/// camera), the interface sounds (audioManager), and a queue of popups shown one after another
/// (CheckNextPopup shows the next). The maintenance and update popups are made in the scene shown,
/// so loading another scene takes them away.
/// </summary>
public class SystemPopupManager : MonoBehaviour {

	public		const		int			POPUP_DEPTH					= 150;

	private		static		SystemPopupManager	_instance;

	/// <summary>
	/// Set when the boot (EssentialObjectManager) has made it; null before.
	/// </summary>
	public		static		SystemPopupManager	instance			{ get { return _instance; } }

	public		AudioManager			audioManager;
	public		Camera					globalLoadingCamera;

	private		UIPopupUpdate			uiPopupUpdate;
	private		UIPopupMaintenance		uiPopupMaintenance;

	private		Queue<UISystemPopupData>	popupQueue				= new Queue<UISystemPopupData>();

//================================================================================
// Unity 
//================================================================================

	void						Awake						()								{
		_instance							= this;
		DontDestroyOnLoad					(gameObject);
	}

	void						OnDestroy					()								{
		if (_instance == this) {
			_instance						= null;
		}

		audioManager						= null;
		globalLoadingCamera					= null;
		uiPopupUpdate						= null;
		uiPopupMaintenance					= null;
	}

//================================================================================
// Loading 
//================================================================================

	/// <summary>
	/// Blocks touches at once; the spinner shows at once when asked, otherwise only if the wait
	/// lasts over two seconds.
	/// </summary>
	public		void			ShowLoading					(bool isShowLoading_p = false)	{
		UILoading.instance.On				(isShowLoading_p);
	}

	public		void			HideLoading					()								{
		UILoading.instance.Off				();
	}

//================================================================================
// Popups 
//================================================================================

	/// <summary>
	/// Queues a popup; it shows at once when no queued popup is showing.
	/// </summary>
	public		void			AddPopup					(UISystemPopupData data_p)		{
		bool			isShowing			= (uiPopupUpdate != null && uiPopupUpdate.gameObject.activeSelf) || UISystemPopup.instance.gameObject.activeSelf;

		popupQueue.Enqueue					(data_p);

		if (isShowing == false) {
			CheckNextPopup					();
		}
	}

	/// <summary>
	/// Shows the next queued popup; closing it comes back here.
	/// </summary>
	public		void			CheckNextPopup				()								{
		if (popupQueue.Count == 0) return;

		UISystemPopupData	data			= popupQueue.Dequeue();

		switch (data.type) {
		case UISystemPopupData.PopupType.UPDATE:
			GetPopupUpdate().Open			(data);
			break;

		default:
			UISystemPopup.instance.Open		(data.text, CheckNextPopup);
			break;
		}
	}

	/// <summary>
	/// The update that must be taken: the popup has no close button.
	/// </summary>
	public		void			OpenUpdate					(P_Popup popup_p)				{
		GetPopupUpdate().Open				(popup_p);
	}

	/// <summary>
	/// With a LEFTSEC option the popup counts down and then goes back to the title.
	/// </summary>
	public		void			OpenMaintenance				(P_Popup popup_p)				{
		if (uiPopupMaintenance == null) {
			uiPopupMaintenance				= ResourceManager.instance.LoadResource<UIPopupMaintenance>("UISystem/UIPopupMaintenance");
			uiPopupMaintenance.SetDepth		(POPUP_DEPTH);
		}
		uiPopupMaintenance.Open				(popup_p);
	}

	UIPopupUpdate				GetPopupUpdate				()								{
		if (uiPopupUpdate == null) {
			uiPopupUpdate					= ResourceManager.instance.LoadResource<UIPopupUpdate>("UISystem/UIPopupUpdate");
			uiPopupUpdate.SetDepth			(POPUP_DEPTH);
		}
		return uiPopupUpdate;
	}
}
