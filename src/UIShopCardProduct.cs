using UnityEngine;

public class UIShopCardProduct : MonoBehaviour
{
    public UILabel lblTitle;
    public UICustomButton btnInfo;
    public UILabel lblDesc;
    public UILabel lblDesc2;
    public UICustomButton btnPurchase;
    public UISprite sprPurchase;
    public UISprite sprPrice;
    public UILabel lblPrice;
    public UILabel lblFree;
    public UIEffect bgEff;
    public UIEffect iconEff;
    /// <summary>
    /// Set only by RefreshData when it gets a non-null entry; the purchase handlers read it, so a
    /// card that was never filled ignores purchase clicks.
    /// </summary>
    private PriceData priceData;

    private void OnDestroy()
    {
        lblTitle = null;
        btnInfo = null;
        lblDesc = null;
        lblDesc2 = null;
        btnPurchase = null;
        sprPurchase = null;
        sprPrice = null;
        lblPrice = null;
        lblFree = null;
        bgEff = null;
        iconEff = null;
    }
    
    /// <summary>
    /// The button delegates pass the clicked GameObject, which both handlers ignore.
    /// </summary>
    private void Start()
    {
        btnInfo.SetDelegateOnClick(OnClickInfo);
        btnPurchase.SetDelegateOnClick(OnClickPurchase);
    }

    private void OnClickInfo(GameObject go)
    {
        // 가이드 창!
        UIGlobalWebView.instance.Open(GameData.GetGuideUrl("GUIDEURL_SHOP_2"), null);
    }

    /// <summary>
    /// A RUBYBOX priced in BESTBOXTICKET with at least one ticket buys at once; every other case
    /// needs enough currency and a confirmation. When the player lacks the price, this method does
    /// nothing.
    /// </summary>
    private void OnClickPurchase(GameObject go)
    {
        if (priceData == null)
            return;

        // The ticket path skips both the price check and the popup. With zero tickets a click
        // falls through to the normal check below.
        if(priceData.id == "RUBYBOX" && priceData.priceType == "BESTBOXTICKET" && GameData.bestboxticket > 0)
        {
            PurchaseProduct();
            return;
        }

        if (GameData.IsEnoughPrice(priceData, false))
        {
            // The message is filled with the price value, the currency text and the product title,
            // and PurchaseProduct runs only when the player confirms.
            UISystemPopup.instance.Open(TextDataManager.instance.GetText("UI_SHOP_CARD_PURCHASE_CONFIRM",
                priceData.priceValue, UIUtil.GetCurrencyText(priceData.priceType), TextDataManager.instance.GetText($"UI_SHOP_CARD_PRODUCT_TITLE_{priceData.id}")),
                "SFX_COMMON_BUY", null, PurchaseProduct);
        }

    }

    private void PurchaseProduct()
    {
        // OnCompletePurchase is the callback for this request, so the lobby refresh and box popup
        // happen only after the server call completes.
        WebServer.instance.SendPurchaseProduct("SHOP_PRODUCT", priceData.id, priceData.priceData, OnCompletePurchase);
    }

    private void OnCompletePurchase()
    {
        // The lobby menus are refreshed first, then the box popup is opened with
        // GameData.openBoxResultDatas as it stands when the callback runs.
        Lobby.instance.RefreshMenuDatas();

        UIPopupOpenBox.instance.Open(UIPopupOpenBox.BoxType.Shop, GameData.openBoxResultDatas, priceData);
    }

    /// <summary>
    /// Always shows the card and restarts its effects. A null entry leaves the labels and the
    /// stored priceData from the previous call unchanged.
    /// </summary>
    public void RefreshData(PriceData priceData_p)
    {
        gameObject.SetActive(true);

        if (priceData_p != null)
        {
            lblTitle.text = TextDataManager.instance.GetText($"UI_SHOP_CARD_PRODUCT_TITLE_{priceData_p.id}");
            lblDesc.text = TextDataManager.instance.GetText($"UI_SHOP_CARD_PRODUCT_DESC_{priceData_p.id}");
            lblDesc2.text = TextDataManager.instance.GetText($"UI_SHOP_CARD_PRODUCT_DESC2_{priceData_p.id}");
            priceData = priceData_p;
            // Only a RUBYBOX priced in BESTBOXTICKET hides the currency icon and price and shows
            // the free label with the current ticket count.
            if(priceData_p.id == "RUBYBOX"){
                if(priceData_p.priceType == "BESTBOXTICKET"){
                    sprPrice.gameObject.SetActive(false);
                    lblPrice.gameObject.SetActive(false);
                    lblFree.gameObject.SetActive(true);
                    lblFree.text = TextDataManager.instance.GetText("UI_SHOP_FREE_PURCHASE", GameData.bestboxticket);
                }else{
                    sprPrice.gameObject.SetActive(true);
                    lblPrice.gameObject.SetActive(true);
                    lblFree.gameObject.SetActive(false);
                    sprPrice.spriteName = UIUtil.GetCurrencyIconSpriteName(priceData_p.priceType, false);
                    lblPrice.text = Util.GetCommaString(priceData_p.priceValue);
                }
            }else{
                sprPrice.gameObject.SetActive(true);
                lblPrice.gameObject.SetActive(true);
                lblFree.gameObject.SetActive(false);
                sprPrice.spriteName = UIUtil.GetCurrencyIconSpriteName(priceData_p.priceType, false);
                lblPrice.text = Util.GetCommaString(priceData_p.priceValue);
            }
        }

        // Either effect may be unassigned. Each refresh re-initialises it before starting it.
        if (iconEff != null)
        {
            iconEff.Init();
            iconEff.StartEffect(true);
        }
        if (bgEff != null)
        {
            bgEff.Init();
            bgEff.StartEffect(true);
        }
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }
}
