/*
 * Shows the results of an opened box as a popup of face-down cards, lets the player flip them one
 * at a time or all at once, and offers a repeat purchase once every card is turned. Open copies
 * the results, totals the crystals that crystal cards carry, and fades the popup in or skips the
 * fade. ShowTotalResultProcess then clones card views from a template and places them using the
 * layout for that count. Each card view calls back into the singleton: SetBtnClickLock while a
 * costume card plays, StartAcquireCrystal when a crystal badge ends, and ShowButtons after every
 * flip. Close and the purchase button do nothing while any card is still face down.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIGlobalOpenCard : UIGlobalBase
{
    private static UIGlobalOpenCard _instance = null;
    /// <summary>
    /// Lazy singleton that loads the popup resource on first access; OnDestroy resets the field, so
    /// the next access loads it again.
    /// </summary>
    public static UIGlobalOpenCard instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = ResourceManager.instance.LoadResource<UIGlobalOpenCard>("UIGlobal/UIGlobalOpenCard");
            }
            return _instance;
        }
    }

	public AnimatedAlpha animatedAlpha;

	public UILabel lblCloseText;
	public UICustomButton btnAllSkip;
	public UILabel lblAllSkipText;
	public UICustomButton btnPurchase;
	public UILabel lblPurchaseText;
	public UISprite sprPrice;
	public UILabel lblPrice;
	public UILabel lblFree;

	public GameObject objCardResults;
	public UIGlobalOpenCardResult uiCardResultSrc;
	/// <summary>
	/// Pool of card views kept across Open calls. It grows to the largest result count seen, and
	/// entries beyond the current count are disabled rather than destroyed.
	/// </summary>
	private List<UIGlobalOpenCardResult> uiCardResults = new List<UIGlobalOpenCardResult>();

    public delegate void OnCompleteOpenPopup();
    private OnCompleteOpenPopup onCompleteOpenPopup = null;

    private List<OpenBoxResultData> resultDatas = null;
    private PriceData priceData = null;
	/// <summary>
	/// Set by card views while a costume card is revealing; a card tap is ignored while this is
	/// true.
	/// </summary>
	private bool isBtnClickLock = false;
    /// <summary>
    /// Becomes true only after every card has been laid out, so Escape does nothing during the
    /// layout stagger.
    /// </summary>
    private bool isAppearAllCard = false;

    private float startTime;
    private float endTime;
    private float APPEAR_SEC = 1f;
    /// <summary>
    /// True after skip-all or Escape. In that case card views do not grant crystals one by one, and
    /// ShowButtons grants whatever is left in a single call.
    /// </summary>
    private bool isAutoFlip;

    private bool isGetCrystalFromCard;
    private int totalCrystalFromCard;
    /// <summary>
    /// Crystal count before this box, worked back from the current total. Example: 500 held and
    /// cards worth 30 and 20 give 450.
    /// </summary>
    private int beforeCrystal;
    /// <summary>
    /// Crystals already shown as gained through StartAcquireCrystal during this open.
    /// </summary>
    private int sumAcquireCrystal;

    /// <summary>
    /// Indexed by result count minus one, so layouts exist for one to ten cards. Five cards, for
    /// example, put two on the upper row at y 120 and three on the lower row at y -120.
    /// </summary>
    private List<List<Vector3>> cardsPositions = new List<List<Vector3>>

    {
        new List<Vector3>{ new Vector3 (   0.0f,    0.0f) },
        new List<Vector3>{ new Vector3 (-120.0f,    0.0f), new Vector3 ( 120.0f,    0.0f) },
        new List<Vector3>{ new Vector3 (-220.0f,  0.0f), new Vector3 (   0.0f,    0.0f), new Vector3 (  220.0f,  0.0f) },
        new List<Vector3>{ new Vector3 (-300.0f,  0.0f), new Vector3 (-100.0f,    0.0f), new Vector3 (  100.0f,  0.0f), new Vector3 (  300.0f,  0.0f) },
        new List<Vector3>{ new Vector3 (-120.0f,  120.0f), new Vector3 ( 120.0f,  120.0f), new Vector3 (-220.0f, -120.0f), new Vector3 (   0.0f, -120.0f), new Vector3 (  220.0f, -120.0f) },
        new List<Vector3>{ new Vector3 (-220.0f,  120.0f), new Vector3 (   0.0f,  120.0f), new Vector3 (  220.0f,  120.0f), new Vector3 (-220.0f, -120.0f), new Vector3 (   0.0f, -120.0f), new Vector3 (  220.0f, -120.0f) },
        new List<Vector3>{ new Vector3 (-220.0f,  120.0f), new Vector3 (   0.0f,  120.0f), new Vector3 (  220.0f,  120.0f), new Vector3 (-300.0f, -120.0f), new Vector3 (-100.0f, -120.0f), new Vector3 ( 100.0f, -120.0f), new Vector3 (  300.0f, -120.0f) },
        new List<Vector3>{ new Vector3 (-300.0f,  120.0f), new Vector3 (-100.0f,  120.0f), new Vector3 (  100.0f,  120.0f), new Vector3 (  300.0f,  120.0f), new Vector3 (-300.0f, -120.0f), new Vector3 (-100.0f, -120.0f), new Vector3 (  100.0f, -120.0f), new Vector3 (  300.0f, -120.0f) },
        new List<Vector3>{ new Vector3 (-300.0f,  120.0f), new Vector3 (-100.0f,  120.0f), new Vector3 (  100.0f,  120.0f), new Vector3 (  300.0f,  120.0f), new Vector3 (-390.0f, -120.0f), new Vector3 (-195.0f, -120.0f), new Vector3 (   0.0f, -120.0f), new Vector3 (  195.0f, -120.0f), new Vector3 (  390.0f, -120.0f) },
        new List<Vector3>{ new Vector3 (-390.0f,  120.0f), new Vector3 (-195.0f,  120.0f), new Vector3 (   0.0f,  120.0f), new Vector3 (  195.0f,  120.0f), new Vector3 (  390.0f,  120.0f), new Vector3 (-390.0f, -120.0f), new Vector3 (-195.0f, -120.0f), new Vector3 (   0.0f, -120.0f), new Vector3 (  195.0f, -120.0f), new Vector3 (  390.0f, -120.0f) },
    };

    /// <summary>
    /// Clears the static instance so the lazy getter reloads the popup after it is destroyed.
    /// </summary>
    protected override void OnDestroy()
	{
		base.OnDestroy();

        _instance = null;

		animatedAlpha = null;
		lblCloseText = null;
		btnAllSkip = null;
		lblAllSkipText = null;
		btnPurchase = null;
		lblPurchaseText = null;
		sprPrice = null;
		lblPrice = null;
		lblFree = null;
		objCardResults = null;
		if (uiCardResults != null)
		{
			for (int i = 0; i < uiCardResults.Count; i++)
			{
				uiCardResults[i] = null;
			}
			uiCardResults.Clear();
		}
		onCompleteOpenPopup = null;
	}

    protected override void Start()
    {
        base.Start();

        btnAllSkip.SetDelegateOnClick(OnClickAllSkip);
        btnPurchase.SetDelegateOnClick(OnClickPurchase);
    }

    private void OnClickAllSkip(GameObject go)
    {
        StartFlipAllCard();
    }

    private void OnClickPurchase(GameObject go)
    {
        // Purchase is ignored until every card has started flipping.
        if (!IsAllFlipCards())
        {
            return;
        }

        if (priceData != null)
        {
            // A held box ticket buys at once without confirmation. Otherwise a confirm dialog
            // opens only when the price can be paid; if it cannot, the click does nothing.
            if (priceData.priceType == "BESTBOXTICKET" && GameData.bestboxticket > 0)
            {
                PurchaseProduct();
            }
            else if (GameData.IsEnoughPrice(priceData))
            {
                UISystemPopup.instance.Open(
                    TextDataManager.instance.GetText("UI_SHOP_CARD_PURCHASE_CONFIRM", priceData.priceValue, UIUtil.GetCurrencyText(priceData.priceType), TextDataManager.instance.GetText(string.Format("UI_SHOP_CARD_PRODUCT_TITLE_{0}", priceData.id))),
                    "SFX_COMMON_BUY",
                    null,
					PurchaseProduct
                );
            }
        }
    }

    private void PurchaseProduct()
    {
        WebServer.instance.SendPurchaseProduct("SHOP_PRODUCT", priceData.id, priceData.priceData, OnCompletePurchase);
    }

    /// <summary>
    /// Runs after the server confirms the purchase. Close succeeds here because the purchase button
    /// only works once all cards are flipped.
    /// </summary>
    private void OnCompletePurchase()
    {
		Close();

		Lobby.instance.RefreshMenuDatas();
        if (GameData.isChangedCurrency)
        {
			// The new results go to the box popup when the currency changed; otherwise this popup
			// reopens with them and skips the fade.
			UIPopupOpenBox.instance.Open(UIPopupOpenBox.BoxType.Shop, GameData.openBoxResultDatas, priceData);
        }
        else
        {
            instance.Open(GameData.openBoxResultDatas, false, priceData);
        }
    }

	public void Open(List<OpenBoxResultData> resultDatas_p, bool isFadeIn_p = true, PriceData priceData_p = null, OnCompleteOpenPopup onCompleteOpenPopup_p = null)
    {
        Open();

        if (Lobby.instance != null)
        {
            EssentialObjectManager.instance.SetHighPerformanceResolutionMode_LobbyPopup();
        }
        else
        {
            EssentialObjectManager.instance.SetHighPerformanceResolutionMode_GamePlayPopup();
        }

		this.resultDatas = new List<OpenBoxResultData>();
		foreach (OpenBoxResultData resultData in resultDatas_p)
		{
			this.resultDatas.Add(resultData);
		}
		this.priceData = priceData_p;
        this.onCompleteOpenPopup = onCompleteOpenPopup_p;
        GameData.openBoxResultDatas.Clear();
        isBtnClickLock = false;
        isAutoFlip = false;
        isAppearAllCard = false;

        isGetCrystalFromCard = false;
        totalCrystalFromCard = 0;
        // Sums crystals across crystal cards. Example: two cards of 30 and 20 set the total to 50.
        for (int i = 0; i < resultDatas.Count; i++)
        {
            if (resultDatas[i].isCrystal)
            {
                isGetCrystalFromCard = true;
                totalCrystalFromCard += resultDatas[i].crystalCount;
            }
        }

        beforeCrystal = GameData.crystal - totalCrystalFromCard;
        sumAcquireCrystal = 0;

        // Buttons stay hidden until the cards are laid out and flipped; ShowTotalResultProcess and
        // ShowButtons reveal them.
        btnClose.gameObject.SetActive(false);
		btnAllSkip.gameObject.SetActive(false);
		btnPurchase.gameObject.SetActive(false);
        objCardResults.gameObject.SetActive(false);

		RefreshTextDatas();

        // Stopping by name first keeps a fade from an earlier Open from running alongside the new
        // one.
        StopCoroutine("AppearProcess");
        if (isFadeIn_p)
        {
            StartCoroutine("AppearProcess");
        }
        else
        {
            OnCompleteAppearUI();
        }
    }

	private void RefreshTextDatas()
	{
		lblCloseText.text = TextDataManager.instance.GetText("TEXT_COMMON_CLOSE");
		lblAllSkipText.text = TextDataManager.instance.GetText("POPUP_OPEN_CARD_SKIP");
		lblPurchaseText.text = TextDataManager.instance.GetText("POPUP_OPEN_CARD_PURCHASE");
	}

	public void SetBtnClickLock(bool b_p)
	{
		isBtnClickLock = b_p;
	}

	public bool IsBtnClickLock()
	{
		return isBtnClickLock;
	}

	/// <summary>
	/// Fades alpha from 0 to 1 over APPEAR_SEC with ease-out. It then pins alpha to 1, because the
	/// last frame inside the loop may stop short of it.
	/// </summary>
	private IEnumerator AppearProcess()
	{
		startTime = Time.time;
		endTime = startTime + APPEAR_SEC;
		while (Time.time <= endTime)
		{
			animatedAlpha.alpha = MathDatas.easeOut(Time.time - startTime, 0f, 1f, 1f, APPEAR_SEC);
			yield return null;
		}

		animatedAlpha.alpha = 1f;

        OnCompleteAppearUI();
	}

    private void OnCompleteAppearUI()
    {
        // The caller's callback runs before the cards are laid out, whether or not the fade was
        // used.
        if (onCompleteOpenPopup != null)
        {
            onCompleteOpenPopup();
        }

        ShowTotalResult();
    }

    private void ShowTotalResult()
    {
        objCardResults.gameObject.SetActive(true);
        // Hides pooled views left over from an earlier open so they do not show before being
        // repositioned.
        for (int i = 0; i < uiCardResults.Count; i++)
        {
            uiCardResults[i].Disable();
        }

        StopCoroutine("ShowTotalResultProcess");
        StartCoroutine("ShowTotalResultProcess");
    }

    /// <summary>
    /// Clones the hidden template until the pool holds enough views, waits one frame, then places
    /// and fills each needed view 0.1 s apart. After a further 0.2 s it enables skip-all and marks
    /// the layout as done.
    /// </summary>
    private IEnumerator ShowTotalResultProcess()
    {
        uiCardResultSrc.gameObject.SetActive(false);
        while (uiCardResults.Count < resultDatas.Count)
        {
            UIGlobalOpenCardResult newUIGlobalOpenCardResult = Object.Instantiate(uiCardResultSrc);
            newUIGlobalOpenCardResult.transform.parent = uiCardResultSrc.transform.parent;
            newUIGlobalOpenCardResult.transform.localPosition = Vector3.zero;
            newUIGlobalOpenCardResult.transform.localScale = Vector3.one;
            newUIGlobalOpenCardResult.name = "UICardResult: " + uiCardResults.Count;
            uiCardResults.Add(newUIGlobalOpenCardResult);
        }

        yield return null;

        for (int i = 0; i < uiCardResults.Count; i++)
        {
            if (i < resultDatas.Count)
            {
                // Picks the layout for the current count. With three results, cardsPositions[2]
                // places the cards at x -220, 0 and 220.
                uiCardResults[i].transform.localPosition = cardsPositions[resultDatas.Count - 1][i];
                uiCardResults[i].RefreshData(resultDatas[i]);

                yield return new WaitForSeconds(0.1f);
            }
            else
            {
                uiCardResults[i].Disable();
            }
        }

        yield return new WaitForSeconds(0.2f);

        btnAllSkip.gameObject.SetActive(true);
        isAppearAllCard = true;
    }

    private void StartFlipAllCard()
    {
        isAutoFlip = true;
        btnAllSkip.gameObject.SetActive(false);

        StopCoroutine("FlipAllCardProcess");
        StartCoroutine("FlipAllCardProcess");
    }

    /// <summary>
    /// Flips the face-down cards in order, 0.1 s apart, each with a sound. Passing true tells each
    /// card not to grant its own crystals.
    /// </summary>
    private IEnumerator FlipAllCardProcess()
    {
        for (int i = 0; i < uiCardResults.Count; i++)
        {
            if (!uiCardResults[i].IsFlipped())
            {
                SystemPopupManager.instance.audioManager.PlaySound("SFX_BOX_CARDONE");
                uiCardResults[i].StartFlip(true);
                yield return new WaitForSeconds(0.1f);
            }
        }
    }

	/// <summary>
	/// Opens the currency display with only crystals changing. The target is the earlier total plus
	/// what was already shown plus this amount. Example: 450 + 30 + 20 displays 500 with +20.
	/// </summary>
	public void StartAcquireCrystal(int crystal_p)
	{
		UIGlobalCurrency.instance.Open(null, null, true, GameData.exp, 0, GameData.shoe, 0, GameData.ruby, 0, GameData.gold, 0, beforeCrystal + sumAcquireCrystal + crystal_p, crystal_p);
        sumAcquireCrystal += crystal_p;
	}

	/// <summary>
	/// Each card view calls this when its flip ends. It does nothing until every card has at least
	/// started flipping.
	/// </summary>
	public void ShowButtons()
	{
		if (IsAllFlipCards())
		{
			btnAllSkip.gameObject.SetActive(false);

            btnClose.gameObject.SetActive(true);

            // With a purchase shown, Close moves right to x 155 to make room; otherwise it sits
            // centred at x 0.
            if (priceData != null && GameData.IsEnoughPrice(priceData, true))
			{
				btnPurchase.gameObject.SetActive(true);
				if (priceData.priceType == "BESTBOXTICKET")
				{
					sprPrice.spriteName = "Icon_Box01";
					lblPrice.text = string.Empty;
					lblFree.text = TextDataManager.instance.GetText("UI_SHOP_FREE_PURCHASE", GameData.bestboxticket);
				}
				else
				{
					sprPrice.spriteName = UIUtil.GetCurrencyIconSpriteName(priceData.priceType);
					lblPrice.text = Util.GetCommaString(priceData.priceValue);
					lblFree.text = string.Empty;
				}
					
				btnClose.transform.localPosition = new Vector3(155f, -243f, 0f);
			}
			else
			{
				btnClose.transform.localPosition = new Vector3(0f, -243f, 0f);
			}

            // Grants only the crystals not yet shown. Example: total 50 with 30 already granted by
            // a hand-flipped card leaves 20. Later calls add nothing, because the sum then equals
            // the total.
            if (isAutoFlip && isGetCrystalFromCard && totalCrystalFromCard > sumAcquireCrystal)
            {
                StartAcquireCrystal(totalCrystalFromCard - sumAcquireCrystal);
            }
		}
	}

	/// <summary>
	/// A card counts as flipped from the moment its flip starts, not when it finishes.
	/// </summary>
	private bool IsAllFlipCards()
	{
		for (int i = 0; i < uiCardResults.Count; i++)
		{
			if (!uiCardResults[i].IsFlipped())
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Refused while any card is face down. Closing during gameplay also loads the lobby scene.
	/// </summary>
	protected override void Close()
	{
		if (!IsAllFlipCards())
		{
			return;
		}

        base.Close();
        CancelInvoke();

        if (Lobby.instance != null && Lobby.instance.GetMenuState() != Lobby.MenuState.Shop)
        {
            RenderTextureManager.instance.CleanUpRenderTextures();
        }

        if (GamePlay.instance != null)
        {
            SceneManager.instance.LoadLobbyScene(SceneManager.LOADING_TYPE.NORMAL);
        }
        if (Lobby.instance != null)
        {
            EssentialObjectManager.instance.SetHighPerformanceResolutionMode_LobbyMain();
        }
        else
        {
             EssentialObjectManager.instance.SetHighPerformanceResolutionMode_GamePlay();
        }
	}

	/// <summary>
	/// Ignored until the layout is done. The first press flips every remaining card at once with a
	/// single sound; a later press, once all are flipped, closes the popup.
	/// </summary>
	public override void CloseByEscape()
	{
		if (isAppearAllCard)
		{
			if (!IsAllFlipCards())
			{
				isAutoFlip = true;
				btnAllSkip.gameObject.SetActive(false);
				SystemPopupManager.instance.audioManager.PlaySound("SFX_BOX_CARDONE");

				for (int i = 0; i < uiCardResults.Count; i++)
				{
					if (!uiCardResults[i].IsFlipped())
					{
						uiCardResults[i].StartFlip(true);
					}
				}
			}
			else
			{
				Close();
			}
		}
	}
}
