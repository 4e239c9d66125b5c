using System.Globalization;
using UnityEngine;

/// <summary>
/// The title scene's root. It boots the managers (once), plays the title music (on the scene's
/// audioManager, so it goes with the scene) and the title animation, and on the first run asks for
/// the user agreement, which is then kept in PlayerPrefs.
/// The flow ends in OnReadyToLogin, where sign-in and the way on to the lobby follow.
/// </summary>
public class Title : MonoBehaviour {

	public		const		string		AGREEMENT_KEY				= "UserAgreement";
	public		const		string		TITLE_BGM					= "BGM_TITLE";

	public		AudioManager			audioManager;
	public		TitleAnimationController	titleAnimation;
	public		UIPopupUserAgreement	uiPopupUserAgreement;

	void						Awake						()								{
		// Touching the instance makes it on the first run; later titles find it kept.
		EssentialObjectManager			essential	= EssentialObjectManager.instance;

		// The agreement is part of the title's interface (openUI).
		uiPopupUserAgreement.transform.parent	= titleAnimation.openUI.transform;
		uiPopupUserAgreement.gameObject.SetActive	(false);
	}

	void						OnDestroy					()								{
		audioManager						= null;
		titleAnimation						= null;
		uiPopupUserAgreement				= null;
	}

	void						Start						()								{
		audioManager.LoadAudioData			(EssentialObjectManager.SYSTEM_AUDIO_DATAS);
		audioManager.Init					();
		audioManager.PlayBgm				(TITLE_BGM);

		if (PlayerPrefs.GetInt(AGREEMENT_KEY, 0) > 0) {
			OnReadyToLogin					();
		}
		else {
			uiPopupUserAgreement.Open		(OnAgreement);
		}
	}

	void						OnAgreement					()								{
		PlayerPrefs.SetInt					(AGREEMENT_KEY, 1);

		OnReadyToLogin						();
	}

	/// <summary>
	/// The title is ready and the player has agreed: sign-in (Kakao), auth (the GAME_SERVER
	/// setting), the asset catalogue, INIT, the Comm socket session, then the lobby.
	/// </summary>
	void						OnReadyToLogin				()								{
		KakaoManager.instance.Login			(OnKakaoLogin);
	}

	/// <summary>
	/// A failed sign-in is told and tried again from its popup.
	/// </summary>
	void						OnKakaoLogin				(KakaoResult result_p, string msg_p, string description_p)	{
		if (result_p != KakaoResult.Success) {
			UISystemPopup.instance.Open		(KakaoManager.instance.GetErrorText(result_p), OnReadyToLogin);
			return;
		}

		DeviceInfo		deviceInfo			= new DeviceInfo {
			AdvertisingId					= string.Empty,
			Language						= CultureInfo.CurrentCulture.TwoLetterISOLanguageName,
			Model							= SystemInfo.deviceModel,
			Country							= RegionInfo.CurrentRegion.TwoLetterISORegionName,
			AndroidVersion					= SystemInfo.operatingSystem,
		};
		WebServer.instance.SendAuth			(KakaoManager.instance.player.PlayerId, deviceInfo, OnAuth, OnLoginFailed);
	}

	/// <summary>
	/// A failed auth or INIT is told and the login tried again from its popup.
	/// </summary>
	void						OnLoginFailed				(P_Popup popup_p)				{
		UISystemPopup.instance.Open			(popup_p.text, OnReadyToLogin);
	}

	/// <summary>
	/// The auth's popups go first, by their TYPE option: MAINTENANCE or UPDATE opens its popup and
	/// the login stops there; any other queues as a notice.
	/// </summary>
	void						OnAuth						()								{
		if (WebServer.instance.authData.popups != null) {
			foreach (P_Popup popup in WebServer.instance.authData.popups) {
				string			type				= popup.options != null && popup.options.ContainsKey("TYPE") ? popup.options["TYPE"] : string.Empty;

				switch (type) {
				case "MAINTENANCE":
					SystemPopupManager.instance.OpenMaintenance	(popup);
					return;

				case "UPDATE":
					SystemPopupManager.instance.OpenUpdate	(popup);
					return;

				default:
					SystemPopupManager.instance.AddPopup	(new UISystemPopupData(UISystemPopupData.PopupType.NOTICE, popup.title, popup.text, popup.link));
					break;
				}
			}
		}

		ResourceManager.instance.LoadAssetVersion	();
		WebServer.instance.SendInit			(OnInit, OnLoginFailed);
	}

	/// <summary>
	/// The socket session lives across scenes; a new login reconnects the one already made.
	/// </summary>
	void						OnInit						()								{
		SocketManager	socketManager		= SocketManager.instance != null ? SocketManager.instance : new GameObject("SocketManager").AddComponent<SocketManager>();
		socketManager.playerId				= WebServer.instance.userID;
		socketManager.accessToken			= WebServer.instance.accessToken;
		socketManager.nickName				= GameData.nickname;
		socketManager.ConnectComm			(WebServer.instance.authData.commSvrAddr, WebServer.instance.authData.commSvrKey);

		SceneManager.instance.LoadLobbyScene	(SceneManager.LOADING_TYPE.NORMAL);
	}
}
