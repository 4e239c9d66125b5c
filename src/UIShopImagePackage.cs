/*
 * Shows one image package offer in the shop and buys it. Start wires the buy button. RefreshData
 * must run before any purchase, because it picks the event data that fills the image, remaining
 * count and price, and it supplies the product id that PurchaseProduct sends to payment. Guests
 * first confirm in a popup. A loading indicator then stays up until the payment callback hides it,
 * reports any result other than success or a user cancel, and refreshes the lobby menus and
 * currency.
 */
using UnityEngine;

public class UIShopImagePackage : MonoBehaviour
{
    public UITexture uiTexture;
    public UIPhotoDownloader uiPhoto;

    public UILabel lblRemainCount;
    public UILabel lblRemainCountText;

    public UICustomButton btnPurchase;

    public GameObject objPrice;
    public UISprite sprPrice;
    public UILabel lblPrice;

    // Invisible Member
    private ImagePackageEventData data;

    void OnDestroy()
    {
        uiTexture = null;
        uiPhoto = null;

        lblRemainCount = null;
        lblRemainCountText = null;

        btnPurchase = null;

        objPrice = null;
        sprPrice = null;
        lblPrice = null;

        data = null;
    }
    #region Implements of Mono
    void Start()
    {
        btnPurchase.SetDelegateOnClick(OnClickPurchase);
        btnPurchase.SetPlaySound("SFX_COMMON_BUY");
    }
    #endregion

    #region 구매 관련
    /// <summary>
    /// Guest accounts get a confirmation popup whose confirm callback is PurchaseProduct; other
    /// accounts buy at once.
    /// </summary>
    private void OnClickPurchase(GameObject go)
    {
        bool isGuest = false;
        isGuest = KakaoManager.instance.IsGuest();
        if(isGuest)
        {
            UISystemPopup.instance.Open(TextDataManager.instance.GetText("SYSTEM_PAYMENT_GUEST_CONFIRM"), null, PurchaseProduct);
        }
        else
        {
            PurchaseProduct();
        }
    }
    private void PurchaseProduct()
    {
        SystemPopupManager.instance.ShowLoading();
        // The loading shown just above is hidden only in OnPaymentComplete, the callback passed
        // here. The product id comes from whatever data the last RefreshData call set.
        DralatroManager.instance.Purchase(data.productId, OnPaymentComplete);
    }
    private void OnPaymentComplete(DralatroManager.PaymentResult result_p, string desc_p)
    {
        SystemPopupManager.instance.HideLoading();

        if (result_p == DralatroManager.PaymentResult.IABHELPER_USER_CANCELLED)
        {
            // 결제취소는 실패 팝업을 뛰우지 않습니다
        }
        else if (result_p != DralatroManager.PaymentResult.SUCCESS)
        {
			UISystemPopup.instance.Open(desc_p, null);
        }

        // Runs for every payment result, including cancel and failure, so the lobby menus are
        // reloaded either way.
        RefreshAfterPurchase();
    }
    private void RefreshAfterPurchase()
    {
        Lobby.instance.RefreshMenuDatas();

        if (GameData.isChangedCurrency)
        {
            UIGlobalCurrency.instance.OpenWithCenterNotice();
        }
    }
    #endregion

    #region Refresh UI
    public void RefreshData(UIShopPanel.ShopType shopType_p)
    {
        lblRemainCountText.text = TextDataManager.instance.GetText("UI_SHOP_IMAGE_PACKAGE_POSSIBLE");

        // Only the three image package types pick an entry; any other type leaves data as the
        // previous call set it.
        switch(shopType_p)
        {
            case UIShopPanel.ShopType.IMAGEPACKAGE1:
                data = GameData.eventDataDic["EVT_IMAGEPACKAGE1"] as ImagePackageEventData;
                break;
            case UIShopPanel.ShopType.IMAGEPACKAGE2:
                data = GameData.eventDataDic["EVT_IMAGEPACKAGE2"] as ImagePackageEventData;
                break;
            case UIShopPanel.ShopType.IMAGEPACKAGE3:
                data = GameData.eventDataDic["EVT_IMAGEPACKAGE3"] as ImagePackageEventData;
                break;
        }

        if(!string.IsNullOrEmpty(data.imgURL))
        {
            // A string containing an http or https scheme goes to the photo downloader; anything
            // else is treated as a local resource name.
            if(data.imgURL.Contains("https://") || data.imgURL.Contains("http://"))
            {
                uiPhoto.Init(data.imgURL, null, null);
            }
            else
            {
                uiTexture.mainTexture = ResourceManager.instance.GetLoadingImage(data.imgURL);
                // Builds a new material from the texture's current shader for this widget, then
                // sizes the widget to the loaded image's pixel width and height.
                uiTexture.material = new Material(Shader.Find(uiTexture.shader.name));
                uiTexture.width = uiTexture.mainTexture.width;
                uiTexture.height = uiTexture.mainTexture.height;
            }
        }

        lblRemainCount.text = TextDataManager.instance.GetText("UI_SHOP_IMAGE_PACKAGE_COUNT", data.purchaseCount);

        sprPrice.spriteName = UIUtil.GetCashIconSpriteName(data.priceType);
        lblPrice.text = Util.GetCommaCashString(data.priceText);
        // Shifts the price group left by half of the icon width plus the label width to centre it.
        // For example, a 75-wide label gives x = (25 + 75) * -0.5 = -50, while y stays 5.
        objPrice.transform.localPosition = new Vector3((25 + lblPrice.width) * -0.5f, 5, 0);
    }
    #endregion
}
