using UnityEngine;

/// <summary>
/// The title scene's root. It boots the managers (once), plays the title music and the title
/// animation, and on the first run asks for the user agreement, which is then kept in PlayerPrefs.
/// The flow ends in OnReadyToLogin, where sign-in and the way on to the lobby follow.
/// </summary>
public class Title : MonoBehaviour {

	public		const		string		AGREEMENT_KEY				= "USER_AGREEMENT";
	public		const		string		TITLE_BGM					= "BGM_TITLE";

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
		if (SystemPopupManager.instance != null) {
			SystemPopupManager.instance.audioManager.StopBgm	();
		}

		titleAnimation						= null;
		uiPopupUserAgreement				= null;
	}

	void						Start						()								{
		SystemPopupManager.instance.audioManager.PlayBgm	(TITLE_BGM);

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
	/// The title is ready and the player has agreed: sign-in, auth, INIT and the lobby go on from
	/// here.
	/// </summary>
	void						OnReadyToLogin				()								{
	}
}
