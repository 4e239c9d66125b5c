/*
 * Shows one ruby product in the shop and runs its purchase flow. RefreshData stores the PriceData
 * and fills the amount, badge, bonus text and price. Clicking sends a server check for the product
 * id. The result comes back in the shared flag GameData.isSuccessCheckRubyProduct. Guests must
 * confirm in a popup first; other users go straight to DralatroManager.Purchase behind a loading
 * indicator. A successful payment refreshes the lobby menu data and may show a currency notice. A
 * failed check shows a popup that refreshes the menu data when its button is pressed.
 */
using System;
using UnityEngine;

public class UIShopRubyProduct : MonoBehaviour
{
    //-- Inspector values

    public UILabel lblRubyValue;

    public GameObject objBadge;
    public UISprite sprBadge;
    public UILabel lblBadge;
    public UILabel lblBadge2;
    public UILabel lblBonus;

    public UICustomButton btnPurchase;
    public GameObject objPrice;
    public UISprite sprPrice;
    public UILabel lblPrice;

    public UIEffect bgEff;
    public UIEffect rubyEff;


    //-- Member values
    private PriceData priceData;


    //-- Methods

    //-----------------------------------------------------------------------------------
    private void OnDestroy()
    {
        lblRubyValue = null;
        objBadge = null;
        sprBadge = null;
        lblBadge = null;
        lblBadge2 = null;
        lblBonus = null;
        btnPurchase = null;
        objPrice = null;
        sprPrice = null;
        lblPrice = null;
        bgEff = null;
        rubyEff = null;
    }

    //-----------------------------------------------------------------------------------
    private void Start()
    {
        // The handler is attached once in Start, and later RefreshData calls only change
        // priceData, which the handler reads when clicked.
        btnPurchase.SetDelegateOnClick(new UIEventListener.VoidDelegate(OnClickPurchase));
        btnPurchase.SetPlaySound("SFX_COMMON_BUY");
    }

    //-----------------------------------------------------------------------------------
    private void OnClickPurchase(GameObject go)
    {
        // Before RefreshData has given a non-null PriceData, a click does nothing.
        if (priceData != null)
        {
            WebServer.instance.SendCheckRubyProduct(priceData.id, new WebServer.OnCompleteRequest(OnCompleteCheckRubyProduct));
        }
    }

    //-----------------------------------------------------------------------------------
    private void OnCompleteCheckRubyProduct()
    {
        // Reads the flag set for the check request sent in OnClickPurchase.
        if (GameData.isSuccessCheckRubyProduct)
        {
            bool isGuest_L = false;
            isGuest_L = KakaoManager.instance.IsGuest();

            if (isGuest_L)
            {
                // PurchaseProduct is given as the second button callback, with null for the first.
                // Only that button carries the guest on to the purchase.
                UISystemPopup.instance.Open(TextDataManager.instance.GetText("SYSTEM_PAYMENT_GUEST_CONFIRM"), (UISystemPopup.OnClickSystemButton)null, new UISystemPopup.OnClickSystemButton(PurchaseProduct));
            }
            else
            {
                PurchaseProduct();
            }
        }
        else
        {
            UISystemPopup.instance.Open(TextDataManager.instance.GetText("SYSTEM_FAIL_CHECK_RUBY_PRODUCT"), new UISystemPopup.OnClickSystemButton(OnFailCheckRubyProduct));
        }
    }

    //-----------------------------------------------------------------------------------
    private void PurchaseProduct()
    {
        SystemPopupManager.instance.ShowLoading(true);
        // The loading indicator shown here is hidden in OnPaymentComplete, whatever the result.
        DralatroManager.instance.Purchase(priceData.id, new DralatroManager.OnPaymentComplete(OnPaymentComplete));
    }

    //-----------------------------------------------------------------------------------
    private void OnPaymentComplete(DralatroManager.PaymentResult result_p, string desc_p)
    {
        SystemPopupManager.instance.HideLoading();

        // A cancel by the user closes quietly. Any other non-success shows desc_p as the popup
        // message.
        if (result_p == DralatroManager.PaymentResult.IABHELPER_USER_CANCELLED)
        {
            return;
        }
        else if (result_p != DralatroManager.PaymentResult.SUCCESS)
        {
            UISystemPopup.instance.Open(desc_p, (UISystemPopup.OnClickSystemButton)null);
            return;
        }

        Lobby.instance.RefreshMenuDatas();
        // The notice opens only when GameData.isChangedCurrency is set.
        if (GameData.isChangedCurrency)
        {
            UIGlobalCurrency.instance.OpenWithCenterNotice(null, null, null);
        }
    }

    //-----------------------------------------------------------------------------------
    private void OnFailCheckRubyProduct()
    {
        Lobby.instance.RefreshMenuDatas();
    }

    //-----------------------------------------------------------------------------------
    public void RefreshData(PriceData priceData_p)
    {
        // The object is shown even for null data. Labels then keep their old values, but the
        // effects below still restart.
        gameObject.SetActive(true);

        priceData = priceData_p;
        if (priceData_p != null)
        {
            int value_L = 0;
            if (!string.IsNullOrEmpty(priceData_p.product))
            {
                // The amount is the part after the first ':' in product. For example, "X:1200"
                // gives 1200. A product without ':' or an empty one shows 0.
                string[] productSplit_L = priceData_p.product.Split(':');
                if (productSplit_L.Length > 1)
                {
                    value_L = Util.ParseInt(productSplit_L[1]);
                }
            }
            lblRubyValue.text = string.Format("x{0}", Util.GetCommaString(value_L));

            if (string.IsNullOrEmpty(priceData_p.text))
            {
                objBadge.gameObject.SetActive(false);
                lblBonus.text = string.Empty;
            }
            else
            {
                objBadge.gameObject.SetActive(true);
                // Badge text containing "%" goes to lblBadge with the bonus sprite. Any other text
                // goes to lblBadge2 with the first-purchase sprite.
                if (priceData_p.text.Contains("%"))
                {
                    lblBadge.text = priceData_p.text;
                    lblBadge2.text = string.Empty;
                    sprBadge.spriteName = "Icon_Badge_Bonus";
                }
                else
                {
                    lblBadge.text = string.Empty;
                    lblBadge2.text = priceData_p.text;
                    sprBadge.spriteName = "Icon_Badge_FirstPurchase";
                }

                // The bonus line comes from a text key built from the product id, not from
                // priceData_p.text.
                lblBonus.text = TextDataManager.instance.GetText(string.Format("UI_SHOP_RUBY_BONUS_{0}", priceData_p.id));
            }

            sprPrice.spriteName = UIUtil.GetCashIconSpriteName(priceData_p.cashType);
            lblPrice.text = Util.GetCommaCashString(priceData_p.cash);
            // Centres the price group by shifting it left by half of 25 plus the label width. For
            // example, a width of 75 gives x = -50, with y fixed at 5. The price label is set just
            // before so that its width matches the new text.
            objPrice.transform.localPosition = new Vector3((25 + lblPrice.width) * -0.5f, 5, 0);
        }

        // Either effect may be left unassigned; each one that is set is reset and started again on
        // every refresh.
        if (rubyEff != null)
        {
            rubyEff.Init();
            rubyEff.StartEffect(true);
        }

        if (bgEff != null)
        {
            bgEff.Init();
            bgEff.StartEffect(true);
        }
    }

    //-----------------------------------------------------------------------------------
    public void Disable()
    {
        gameObject.SetActive(false);
    }
}
