/*
 * Shows a full-screen transition popup, a lazily loaded singleton, that plays a selection effect
 * at a given button position and a sound. Open stores the caller's fade-in callback, which
 * OnCompleteLoadingFadeIn invokes, and OnCompleteLoadingAnimation closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopupSpecialLoading : UIPopupBase {

    static UIPopupSpecialLoading _instance;
    public static UIPopupSpecialLoading instance {
        get {
            if(_instance == null)
                _instance = ResourceManager.instance.LoadResource<UIPopupSpecialLoading>( "UIPopup/UIPopupSpecialLoading" );
            return _instance;
        }
    }  

    public delegate void OnCompleteFadeIn();
    OnCompleteFadeIn onCompleteFadeIn;

    public Animator animator;
    public UISprite sprCurtainBottom;
    public UISprite sprCurtainTop;
    public UISprite sprSpecial;
    public UIEffect uiEffectSelected;

    protected override void OnDestroy() {
        base.OnDestroy();
        animator = null;
        sprCurtainBottom = null;
        sprCurtainTop = null;
        sprSpecial = null;
        uiEffectSelected = null;
    }

    /// <summary>
    /// Returns without calling the base, so the escape key cannot close this popup mid-transition.
    /// </summary>
    public override void CloseByEscape() {
        return;
    }

    protected override void Start() {
        base.Start();
    }

    /// <summary>
    /// The base Open runs first, then the effect is reset and moved to the selected button's local
    /// position before it starts.
    /// </summary>
    public void Open(Vector3 selectButtonLocalPos_p, OnCompleteFadeIn onCompleteFadeIn_p) {
        Open();

        this.onCompleteFadeIn = onCompleteFadeIn_p;

        uiEffectSelected.Init();
        uiEffectSelected.transform.localPosition = selectButtonLocalPos_p;
        DrawCurtain();
    }

    void DrawCurtain() {
        uiEffectSelected.StartEffect(true);
        Lobby.instance.audioManager.PlaySound("SFX_INGAME_SPECIAL_SUB");
    }

    void OnCompleteLoadingFadeIn() {
        Debug.Log("OnCompleteLoadingFadeIn");
        // Opening without a callback is allowed; the fade-in completion then does nothing.
        if(onCompleteFadeIn != null) {
            onCompleteFadeIn();
        } 
    }

    void OnCompleteLoadingAnimation() {
        Debug.Log("OnCompleteLoadingAnimation");
        Close();
    }
}
