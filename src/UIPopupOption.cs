/*
 * Drives the settings popup, a lazily loaded singleton whose prefab comes from ResourceManager.
 * Start binds each toggle and button to a handler once and picks which login, logout and leave
 * buttons are visible; Open re-reads stored options every time the popup is shown and snaps each
 * toggle to match, then fills labels and version text. Purely local settings flip their stored
 * value and redraw the toggle from the result at once, while push and photo settings wait for the
 * WebServer reply before the toggle changes. Account actions go through KakaoManager with a
 * loading indicator, and a completed switch or logout reloads the title scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using KakaoGame.SDK;
using Facebook.Unity;
using System.Text;

public class UIPopupOption : UIPopupBase {

    /// <summary>
    /// Cleared in OnDestroy, so the next read of instance loads a fresh popup from the resource
    /// path.
    /// </summary>
    static UIPopupOption _instance;
    public static UIPopupOption instance {
        get {
            if(_instance == null)
                _instance = ResourceManager.instance.LoadResource<UIPopupOption>( "UIPopup/UIPopupOption" );
            return _instance;
        }
    }  

    public UILabel lblSFXText;
    public UILabel lblSFXOn;
    public UILabel lblSFXOff;
    public UILabel lblBgmText;
    public UILabel lblBgmOn;
    public UILabel lblBgmOff;
    public UILabel lblGameNotiText;
    public UILabel lblGameNotiOn;
    public UILabel lblGameNotiOff;
    public UILabel lblKaKaoPhotoText;
    public UILabel lblKaKaoPhotoOn;
    public UILabel lblKaKaoPhotoOff;
    public UILabel lblPerformanceText;
    public UILabel lblPerformanceHigh;
    public UILabel lblPerformanceLow;
    public UILabel lblSkillButtonDirectionText;
    public UILabel lblSkillButtonDirectionRight;
    public UILabel lblSkillButtonDirectionLeft;
    public UILabel lblKaKaoMessageText;
    public UILabel lblKaKaoMessageOn;
    public UILabel lblKaKaoMessageOff;
    public UILabel lblFixedResolutionText;
    public UILabel lblFixedResolutionOn;
    public UILabel lblFixedResolutionOff;
    public UILabel lblCurVersionText;
    public UILabel lblLatestVersionText;
    public UILabel lblUserIDText;

    public UIPopupOptionToggle tgSFX;
    public UIPopupOptionToggle tgBgm;
    public UIPopupOptionToggle tgGameNoti;
    public UIPopupOptionToggle tgKaKaoPhoto;
    public UIPopupOptionToggle tgPerformance;
    public UIPopupOptionToggle tgSkillButtonDirection;
    public UIPopupOptionToggle tgKakaoMessage;
    public UIPopupOptionToggle tgFixedResolution;
    public GameObject objDisabledFixedResolution;

    public UICustomButton btnCafe;
    public UILabel lblCafe;
    public UICustomButton btnCoupon;
    public UILabel lblCoupon;
    public UICustomButton btnCinematic;
    public UILabel lblCinematic;
    public UICustomButton btnCredits;
    public UILabel lblCredits;
    public UICustomButton btnTerms;
    public UILabel lblTems;
    public UICustomButton btnConfirmation;
    public UILabel lblConfirmation;
    public UICustomButton btnKakaoLogin;
    public UICustomButton btnKakaoLogout;
    public UICustomButton btnGoogleLogin;
    public UICustomButton btnGoogleLogout;
    public UICustomButton btnLeave;
    
    public UILabel lblCurVersion;
    public UILabel lblLatestVersion;
    public UILabel lblUserID;

    public UICustomButton btnEnquire;
    public UILabel lblEnquire;
    public UICustomButton btnCopy;
    public UILabel lblCopy;

	protected override void OnDestroy() {
        base.OnDestroy();
        // Dropping the static reference lets the instance getter load a new copy after this one is
        // destroyed.
        _instance = null;

        lblSFXText = null;
        lblSFXOn = null;
        lblSFXOff = null;
        lblBgmText = null;
		lblBgmOn = null;
		lblBgmOff = null;
        lblGameNotiText = null;
        lblGameNotiOn = null;
        lblGameNotiOff = null;
        lblKaKaoPhotoText = null;
        lblKaKaoPhotoOn = null;
        lblKaKaoPhotoOff = null;
        lblPerformanceText = null;
        lblPerformanceHigh = null;
        lblPerformanceLow = null;
        lblSkillButtonDirectionText = null;
        lblSkillButtonDirectionRight = null;
        lblSkillButtonDirectionLeft = null;
        lblKaKaoMessageText = null;
        lblKaKaoMessageOn = null;
        lblKaKaoMessageOff = null;
        lblCurVersionText = null;
        lblLatestVersionText = null;
        lblUserIDText = null;

		tgSFX = null;
		tgBgm = null;
        tgGameNoti = null;
        tgKaKaoPhoto = null;
        tgPerformance = null;
        tgSkillButtonDirection = null;
        tgKakaoMessage = null;

        btnCafe = null;
        lblCafe = null;
        btnCoupon = null;
        lblCoupon = null;
        btnCinematic = null;
        lblCinematic = null;
        btnCredits = null;
        lblCredits = null;
        btnTerms = null;
        lblTems = null;
        btnConfirmation = null;
        lblConfirmation = null;
        btnKakaoLogin = null;
        btnKakaoLogout = null;
        btnGoogleLogin = null;
        btnGoogleLogout = null;
        btnLeave = null;

		lblCurVersion = null;
		lblLatestVersion = null;
		lblUserID = null;

		btnEnquire = null;
		lblEnquire = null;
		btnCopy = null;
		lblCopy = null;
	}
		
    /// <summary>
    /// Runs once per popup object, so delegates are bound a single time while Open may run many
    /// times.
    /// </summary>
    protected override void Start() {
        base.Start();

        tgSFX.SetDelegateOnClick(OnClickSound);
        tgBgm.SetDelegateOnClick(OnClickBgm);
        tgGameNoti.SetDelegateOnClick(OnClickGameNoti);
        tgKaKaoPhoto.SetDelegateOnClick(OnClickKaKaoPhoto);
        tgPerformance.SetDelegateOnClick(OnClickPerformance);
        tgSkillButtonDirection.SetDelegateOnClick(OnClickSkillButtonDirection);
        tgKakaoMessage.SetDelegateOnClick(OnClickKakaoMessage);
        tgFixedResolution.SetDelegateOnClick(OnClickFixedResolution);

		btnCafe.SetDelegateOnClick( OnClickCafe );
		btnCoupon.SetDelegateOnClick( OnClickCoupon );
		btnCinematic.SetDelegateOnClick( OnClickCinematic );
		btnCredits.SetDelegateOnClick( OnClickCredits );
		btnTerms.SetDelegateOnClick( OnClickTerms );
		btnConfirmation.SetDelegateOnClick( OnClickConfirmation );

		btnEnquire.SetDelegateOnClick( OnClickEnquire );
        btnCopy.SetDelegateOnClick(OnClickCopy);

        // Both Kakao buttons are hidden first, then exactly one is shown: logout for a Kakao
        // account, login for a guest.
        btnKakaoLogin.gameObject.SetActive(false);
        btnKakaoLogout.gameObject.SetActive(false);

        bool isGuest = false;
        if(!KakaoManager.instance.IsGuest()) {
            btnKakaoLogout.gameObject.SetActive(true);
        } else {
            isGuest = true;
            btnKakaoLogin.gameObject.SetActive(true);
        }
        btnKakaoLogin.SetDelegateOnClick(OnClickKakaoLogin);
        btnKakaoLogout.SetDelegateOnClick(OnClickKakaoLogout);

        btnGoogleLogin.SetDelegateOnClick(OnClickGoogleLogin);
        btnGoogleLogout.SetDelegateOnClick(OnClickGoogleLogout);
        // The Google pair is swapped the same way as in OnGoogleLogin and OnGoogleLogout, hiding
        // and disabling one button while showing and enabling the other.
        if(KakaoManager.instance.IsGoogleLoggedIn()) {
            btnGoogleLogin.gameObject.SetActive(false);
            btnGoogleLogin.enabled = false;

            btnGoogleLogout.gameObject.SetActive(true);
            btnGoogleLogout.enabled = true;
        } else {
            btnGoogleLogin.gameObject.SetActive(true);
            btnGoogleLogin.enabled = true;

            btnGoogleLogout.gameObject.SetActive(false);
            btnGoogleLogout.enabled = false;
        }

        // The leave button is only bound and shown for non-guest accounts; for guests it keeps
        // whatever state the prefab gives it.
        if(!isGuest) {
            btnLeave.SetDelegateOnClick(OnClickLeave);
            this.btnLeave.gameObject.SetActive(true);
            this.btnLeave.enabled = true;
        }
    }

    /// <summary>
    /// The toggle shows the negation of what SetToggleSound returns, the same way Open shows
    /// !GetMuteSound(), so the returned value is read as the new muted state.
    /// </summary>
    void OnClickSound(GameObject go) {
        tgSFX.RefreshToggle(!AudioManager.SetToggleSound());
    }
    
    void OnClickBgm(GameObject go) {
		tgBgm.RefreshToggle(!AudioManager.SetToggleBgm());
    }

    /// <summary>
    /// Sends the opposite of the current push flag ("N" when push is allowed now); the stored flag
    /// and toggle change only in the reply callback.
    /// </summary>
    void OnClickGameNoti(GameObject go) {
        bool isAllowPush = GameOptions.IsAllowPush();

        WebServer.instance.SendRequestChangeOption((isAllowPush ? "N" : "Y"), SendRequestChangeOption);
    }

    /// <summary>
    /// The flag has not been changed yet when this runs, so isAllowPush is still the old value and
    /// both the toggle and stored option are set to its opposite. The notice text receives today's
    /// date formatted as year.month.day.
    /// </summary>
    void SendRequestChangeOption() {
        bool isAllowPush = GameOptions.IsAllowPush();

        tgGameNoti.SetToggle(!isAllowPush);    
        GameOptions.SetAllowPush(!isAllowPush);

        string now = DateTime.Now.ToString("yyyy.MM.dd");
        if(!isAllowPush) {
            UIGlobalNotice.instance.Open(TextDataManager.instance.GetText("SYSTEM_NOTICE_PUSH_ALLOW_ON", now));
        } else {
            UIGlobalNotice.instance.Open(TextDataManager.instance.GetText("SYSTEM_NOTICE_PUSH_ALLOW_OFF", now));
        }
    }

    /// <summary>
    /// Turning the photo off sends "N"; turning it on sends the player's photo URL. Open treats a
    /// stored myPhotoURL of "N" as off.
    /// </summary>
    void OnClickKaKaoPhoto(GameObject go) {
        string photoURL = string.Empty;
        if(tgKaKaoPhoto.isOn) {
            photoURL = "N";
        } else {
            photoURL = KakaoManager.instance.player.PhotoURL;
        }
        WebServer.instance.SendRequestChangeKaKaoPhoto(photoURL, OnCompleteRequest);
    }

    /// <summary>
    /// Flips the toggle only after the server call completes, inverting the isOn value it still
    /// holds from before the click.
    /// </summary>
    void OnCompleteRequest() {
        tgKaKaoPhoto.RefreshToggle(!tgKaKaoPhoto.isOn);    
    }

    /// <summary>
    /// SetToggleGamePerformance returns the new level; any level above 0 is shown as the high
    /// position, matching Open.
    /// </summary>
    void OnClickPerformance(GameObject go) {
        tgPerformance.RefreshToggle(GameOptions.SetToggleGamePerformance() > 0);
    }

    /// <summary>
    /// The returned value is shown negated, mirroring Open, which displays
    /// !IsLeftDirectionInGameSkillButton().
    /// </summary>
    void OnClickSkillButtonDirection(GameObject go) {
        tgSkillButtonDirection.RefreshToggle(!GameOptions.SetToggleInGameSkillButtonDirection());
    }

    /// <summary>
    /// The loading indicator stays up until OnShowAllowMessageSettingView hides it.
    /// </summary>
    void OnClickKakaoMessage(GameObject go) {
        SystemPopupManager.instance.ShowLoading();
        KakaoManager.instance.ShowAllowMessageSettingView( OnShowAllowMessageSettingView );
    }

    /// <summary>
    /// The stored flag is flipped and then read back, and the toggle and resolution mode both
    /// follow that re-read value. Fixed rate disables the high-performance resolution; unfixed
    /// re-enables it and reapplies the lobby main mode, and the guild chat button is refreshed in
    /// both cases.
    /// </summary>
    void OnClickFixedResolution(GameObject go) {
        GameOptions.SetFixedResolutionRate( !GameOptions.IsFixedResolutionRate() );
        tgFixedResolution.RefreshToggle( GameOptions.IsFixedResolutionRate() );

        if(GameOptions.IsFixedResolutionRate()) {
            EssentialObjectManager.instance.SetDisable_HighPerformanceResolution();
        } else {
            EssentialObjectManager.instance.SetEnable_HighPerformanceResolution();
            EssentialObjectManager.instance.SetHighPerformanceResolutionMode_LobbyMain();
        }

        Lobby.instance.uiGuildChatPanel.RefreshBtnOpenGuildChat();
    }

    /// <summary>
    /// The result code is not checked; the toggle is redrawn from the player's IsAllowedMessage,
    /// whatever the settings view returned.
    /// </summary>
    void OnShowAllowMessageSettingView(KakaoResult result_p, string msg_p, string description_p) {
        SystemPopupManager.instance.HideLoading();
        tgKakaoMessage.RefreshToggle(KakaoManager.instance.player.IsAllowedMessage);
    }

	void OnClickCafe( GameObject go ) {
		UIGlobalWebView.instance.Open( "https://community.example/cafe" );
	}

	void OnClickCoupon(GameObject go ) {
        UIPopupCoupon.instance.Open();
	}

	void OnClickCinematic( GameObject go ) {
		ResourceManager.instance.PlayStreamingAssetMovie("Opening.mp4", true);
	}

	void OnClickCredits( GameObject go ) {
        UIPopupCredit.instance.Open();	
	}

	void OnClickTerms( GameObject go ) {
		UIGlobalWebView.instance.Open( "https://m.publisher.example/policy/?#tab1" );
	}

	/// <summary>
	/// A null or empty prizeWinnerURL shows a notice popup instead of opening the web view.
	/// </summary>
	void OnClickConfirmation( GameObject go ) {
		if( string.IsNullOrEmpty( GameData.prizeWinnerURL ) == true ) {
			UISystemPopup.instance.Open(TextDataManager.instance.GetText( "POPUP_OPTION_NOT_EVENT_PERIOD" ), null);
		} else {
			UIGlobalWebView.instance.Open( GameData.prizeWinnerURL );
		}
    }

    void OnClickEnquire(GameObject go) {
        UIGlobalWebView.instance.Open( WebServer.instance.GetQnA_URL() );
    }

    void OnClickCopy( GameObject go ) {
        DralatroManager.instance.CopyClipboardUserId(WebServer.instance.userID, TextDataManager.instance.GetText( "POPUP_OPTION_PASTE_USERID" ));
	}

    /// <summary>
    /// Guards against a repeat click once the account is no longer a guest.
    /// </summary>
    void OnClickKakaoLogin(GameObject go) {
        if(!KakaoManager.instance.IsGuest()) {
            return;
        }

        // The array holds alternating event keys and values, here the login type and where the
        // login was started.
        AppsFlyerManager.instance.SendEventTrack("Login", new string[] {"LoginType", "Kakao", "LoginTime", "Option"});
        KakaoManager.instance.SwitchGuestToKakao(OnSwitchGuestToKakao);    
    }

    /// <summary>
    /// Success reloads the title scene; NotExistData shows a notice whose close runs StartLogout;
    /// UserCanceled does nothing; any other result shows KakaoManager's error text.
    /// </summary>
    void OnSwitchGuestToKakao(KakaoResult result_p, string msg_p, string description_p) {
        if(result_p == KakaoResult.Success) {
            SceneManager.instance.LoadTitleScene();
        } else if(result_p == KakaoResult.NotExistData) {
            UISystemPopup.instance.Open(TextDataManager.instance.GetText( "POPUP_OPTION_ALREADY_USED_ACCOUNT" ), StartLogout);
        } else if(result_p == KakaoResult.UserCanceled) {
        } else {
            UISystemPopup.instance.Open(KakaoManager.instance.GetErrorText(result_p));
        }
    }

    /// <summary>
    /// Stopping by name before starting keeps at most one StartLogoutProcess running if this is
    /// triggered twice.
    /// </summary>
    void StartLogout() {
        StopCoroutine("StartLogoutProcess");
        StartCoroutine("StartLogoutProcess");
    }

    /// <summary>
    /// Waits one frame so the loading indicator and logout begin after the popup's close callback
    /// has returned.
    /// </summary>
    IEnumerator StartLogoutProcess() {
        yield return null;
        SystemPopupManager.instance.ShowLoading();
        KakaoManager.instance.Logout(OnCompleteSwitchAfterKakaoLogout);
    }

    /// <summary>
    /// On failure the error is shown and the player stays in the current scene; only success
    /// reloads the title scene.
    /// </summary>
    void OnCompleteSwitchAfterKakaoLogout(KakaoResult result_p, string msg_p, string description_p) {
        SystemPopupManager.instance.HideLoading();

        if(result_p != KakaoResult.Success) {
            UISystemPopup.instance.Open(KakaoManager.instance.GetErrorText(result_p));
            return;
        }

        SceneManager.instance.LoadTitleScene();
    }

    /// <summary>
    /// Guests have nothing to log out of, so the click is ignored.
    /// </summary>
    void OnClickKakaoLogout(GameObject go) {
        if(KakaoManager.instance.IsGuest()) { 
            return;
        }
       
        SystemPopupManager.instance.ShowLoading();
        KakaoManager.instance.Logout(OnCompleteKakaoLogout);
    }

    /// <summary>
    /// After a successful logout, downloaded photos are removed when PhotoDownloadManager exists,
    /// and the UserAgreement pref is reset to 0 before the title scene loads.
    /// </summary>
    public void OnCompleteKakaoLogout(KakaoResult result_p, string msg_p, string description_p) {
        SystemPopupManager.instance.HideLoading();
      
        if(result_p != KakaoResult.Success) {
            UISystemPopup.instance.Open(KakaoManager.instance.GetErrorText(result_p));
            return;
        }

        if(PhotoDownloadManager.instance != null) {
            PhotoDownloadManager.instance.RemoveAllDownloadedPhoto();
        }
        PlayerPrefs.SetInt("UserAgreement", 0);       
        SceneManager.instance.LoadTitleScene();
    }

    /// <summary>
    /// The indicator is hidden at the start of OnGoogleLogin whatever the result.
    /// </summary>
    void OnClickGoogleLogin(GameObject go) {
        SystemPopupManager.instance.ShowLoading();
        KakaoManager.instance.LoginGoogle(OnGoogleLogin);
    }

    /// <summary>
    /// Success swaps the Google buttons and stores "N" under GOOGLE_LOGOUT; cancelling leaves
    /// everything unchanged and shows no message.
    /// </summary>
    void OnGoogleLogin(KakaoResult result_p, string msg_p, string description_p) {
        SystemPopupManager.instance.HideLoading();

        if(result_p == KakaoResult.Success) {
            btnGoogleLogin.gameObject.SetActive(false);
            btnGoogleLogin.enabled = false;
            btnGoogleLogout.gameObject.SetActive(true);
            btnGoogleLogout.enabled = true;

            PlayerPrefs.SetString("GOOGLE_LOGOUT","N");
        } else if(result_p == KakaoResult.UserCanceled) {
        } else {
            UISystemPopup.instance.Open(KakaoManager.instance.GetErrorText(result_p));
        }
    }

    /// <summary>
    /// No loading indicator is shown for Google logout, unlike login.
    /// </summary>
    void OnClickGoogleLogout(GameObject go) {
        KakaoManager.instance.LogoutGoogle(OnGoogleLogout);
    }

    /// <summary>
    /// Success stores "Y" under GOOGLE_LOGOUT, the reverse of OnGoogleLogin, and puts the login
    /// button back.
    /// </summary>
    void OnGoogleLogout(KakaoResult result_p, string msg_p, string description_p) {
        if(result_p == KakaoResult.Success) {
            PlayerPrefs.SetString("GOOGLE_LOGOUT", "Y");

            btnGoogleLogin.gameObject.SetActive(true);
            btnGoogleLogin.enabled = true;
            btnGoogleLogout.gameObject.SetActive(false);
            btnGoogleLogout.enabled = false;
        } else {
            UISystemPopup.instance.Open(KakaoManager.instance.GetErrorText(result_p));
        }
    }

    void OnClickLeave( GameObject go ){
		UIPopupDeleteAccount.instance.Open();
	}

    /// <summary>
    /// SetToggle is used here rather than RefreshToggle, so each dot snaps into place without
    /// animating.
    /// </summary>
    public void Open() {
        base.Open();
        
        tgSFX.SetToggle(!AudioManager.GetMuteSound());
        tgBgm.SetToggle(!AudioManager.GetMuteBgm());
        // Reads the ALLOW_PUSH pref directly, treating a missing value as allowed.
        tgGameNoti.SetToggle(PlayerPrefs.GetString("ALLOW_PUSH", "Y").Equals("Y"));
        tgPerformance.SetToggle(GameOptions.GetGamePerformanceLevel() > 0);
        tgSkillButtonDirection.SetToggle(!GameOptions.IsLeftDirectionInGameSkillButton());

        // The fixed resolution row is only shown while high-performance resolution is active;
        // otherwise its label and toggle are hidden.
        if(EssentialObjectManager.instance.IsHighPerformanceResolution()) {
            this.lblFixedResolutionText.gameObject.SetActive(true);
            this.tgFixedResolution.gameObject.SetActive(true);
            tgFixedResolution.SetToggle(GameOptions.IsFixedResolutionRate());

            this.objDisabledFixedResolution.gameObject.SetActive(false);

        } else {
            this.lblFixedResolutionText.gameObject.SetActive(false);
            this.tgFixedResolution.gameObject.SetActive(false);

            this.objDisabledFixedResolution.gameObject.SetActive(false);
        }

        // Guests get neither Kakao toggle; both are hidden and disabled.
        if(KakaoManager.instance.IsGuest()) {
            this.tgKakaoMessage.gameObject.SetActive(false);
            this.tgKakaoMessage.enabled = false;

            this.tgKaKaoPhoto.gameObject.SetActive(false);
            this.tgKaKaoPhoto.enabled = false;

        } else {
            // The message toggle is first set on and then overwritten by the player's
            // IsAllowedMessage, or off when no player is loaded.
            this.tgKakaoMessage.SetToggle(true);
            this.tgKakaoMessage.enabled = true;

            if(KakaoManager.instance.player != null) {
                tgKakaoMessage.SetToggle(KakaoManager.instance.player.IsAllowedMessage);
            } else {
                tgKakaoMessage.SetToggle(false);
            }

            this.tgKaKaoPhoto.gameObject.SetActive(true);
            this.tgKaKaoPhoto.enabled = true;

            // Any stored photo URL other than "N" counts as the photo being shown.
            if(!GameData.myPhotoURL.Equals("N")) {
                tgKaKaoPhoto.SetToggle(true);
            } else {
                tgKaKaoPhoto.SetToggle(false);
            }
        }

        RefreshTextDatas();
        RefreshVersionInfo();
        // The coupon button's visibility is decided on every Open from
        // GameData.isShowCouponButton.
        btnCoupon.gameObject.SetActive(GameData.isShowCouponButton);
    }

    /// <summary>
    /// Each on/off pair reuses the shared POPUP_OPTION_TOGGLE keys, so they change together when
    /// the text data changes.
    /// </summary>
    void RefreshTextDatas() {
        lblSFXText.text = TextDataManager.instance.GetText("POPUP_OPTION_SFX");
        lblSFXOn.text = TextDataManager.instance.GetText("POPUP_OPTION_TOGGLE_ON");
        lblSFXOff.text = TextDataManager.instance.GetText("POPUP_OPTION_TOGGLE_OFF");
        lblBgmText.text = TextDataManager.instance.GetText("POPUP_OPTION_BGM");
        lblBgmOn.text = TextDataManager.instance.GetText("POPUP_OPTION_TOGGLE_ON");
        lblBgmOff.text = TextDataManager.instance.GetText("POPUP_OPTION_TOGGLE_OFF");
        lblGameNotiText.text = TextDataManager.instance.GetText("POPUP_OPTION_NOTI");
        lblGameNotiOn.text = TextDataManager.instance.GetText("POPUP_OPTION_TOGGLE_ON");
        lblGameNotiOff.text = TextDataManager.instance.GetText("POPUP_OPTION_TOGGLE_OFF");
        lblKaKaoPhotoText.text = TextDataManager.instance.GetText("POPUP_OPTION_KAKAOPHOTO");
        lblKaKaoPhotoOn.text = TextDataManager.instance.GetText("POPUP_OPTION_TOGGLE_ON");
        lblKaKaoPhotoOff.text = TextDataManager.instance.GetText("POPUP_OPTION_TOGGLE_OFF");
        lblPerformanceText.text = TextDataManager.instance.GetText("POPUP_OPTION_PERFORMANCE");
        lblPerformanceHigh.text = TextDataManager.instance.GetText("POPUP_OPTION_TOGGLE_HIGH");
        lblPerformanceLow.text = TextDataManager.instance.GetText("POPUP_OPTION_TOGGLE_LOW");
        lblSkillButtonDirectionText.text = TextDataManager.instance.GetText("POPUP_OPTION_SKILLBUTTON");
        lblSkillButtonDirectionRight.text = TextDataManager.instance.GetText("POPUP_OPTION_TOGGLE_RIGHT");
        lblSkillButtonDirectionLeft.text = TextDataManager.instance.GetText("POPUP_OPTION_TOGGLE_LEFT");
        lblKaKaoMessageText.text = TextDataManager.instance.GetText("POPUP_OPTION_KAKAOMESSAGE");
        lblKaKaoMessageOn.text = TextDataManager.instance.GetText("POPUP_OPTION_TOGGLE_ON");
        lblKaKaoMessageOff.text = TextDataManager.instance.GetText("POPUP_OPTION_TOGGLE_OFF");
        lblCafe.text = TextDataManager.instance.GetText("POPUP_OPTION_BUTTON_CAFE");
        lblCoupon.text = TextDataManager.instance.GetText("POPUP_OPTION_BUTTON_COUPON");
        lblCinematic.text = TextDataManager.instance.GetText("POPUP_OPTION_BUTTON_INTRO");
        lblCredits.text = TextDataManager.instance.GetText("POPUP_OPTION_BUTTON_CREDIT");
        lblTems.text = TextDataManager.instance.GetText("POPUP_OPTION_BUTTON_TEMRS");
        lblConfirmation.text = TextDataManager.instance.GetText("POPUP_OPTION_BUTTON_PRIZE");
        lblCurVersionText.text = TextDataManager.instance.GetText("POPUP_OPTION_CURRENT_VERSION");
        lblLatestVersionText.text = TextDataManager.instance.GetText("POPUP_OPTION_NEWEST_VERSION");
        lblUserIDText.text = TextDataManager.instance.GetText("POPUP_OPTION_USER_ID");
        lblEnquire.text = TextDataManager.instance.GetText( "POPUP_OPTION_BUTTON_QUESTION" );
		lblCopy.text = TextDataManager.instance.GetText( "POPUP_OPTION_BUTTON_CLIPBOARD" );
    }

    /// <summary>
    /// Version and user id are read from WebServer each time the popup opens.
    /// </summary>
    void RefreshVersionInfo() {
        lblCurVersion.text = WebServer.instance.GetClientVersion();
        lblLatestVersion.text =WebServer.instance.GetClientVersion();
        lblUserID.text = WebServer.instance.userID;
    }
}
