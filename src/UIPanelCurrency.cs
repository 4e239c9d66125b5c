/*
 * Shows the player's shoe, ruby, gold and crystal amounts, opens the currency shops and pops up
 * info tooltips. Start hooks the buttons up to the click handlers. RefreshCurrencyDatas reads the
 * current values from GameData into the UICurrency widgets. It also shows or dims the shop sprites
 * and event badges depending on GameData.isClearBeginnerCondition, and the shoe shop handler
 * checks that same flag.
 */
using UnityEngine;

public class UIPanelCurrency : MonoBehaviour
{
    public UICustomButton btnShoesShop;
    public UISprite sprShoeShop;
    public UICustomButton btnRubyShop;
    public UISprite sprRubyShop;
    public UICustomButton btnGoldShop;
    public UISprite sprGoldShop;

    public UICurrency uiShoe;
    public UICurrency uiRuby;
    public UICurrency uiGold;
    public UICurrency uiCrystal;

    public GameObject objRubyEvent;
    public GameObject objRubyBonusEvent;

    public UICustomButton btnShoesInfo;
    public UICustomButton btnCrystalInfo;

    private void OnDestroy()
    {
        btnShoesShop = null;
        sprShoeShop = null;
        btnRubyShop = null;
        sprRubyShop = null;
        btnGoldShop = null;
        sprGoldShop = null;

        uiShoe = null;
        uiRuby = null;
        uiGold = null;
        uiCrystal = null;

        objRubyEvent = null;
        objRubyBonusEvent = null;

        btnShoesInfo = null;
        btnCrystalInfo = null;
    }

    /// <summary>
    /// Every button field must be assigned in the inspector, since each is dereferenced here
    /// without a null check.
    /// </summary>
    void Start()
    {
        btnShoesShop.SetDelegateOnClick(OnClickShoesShop);
        btnRubyShop.SetDelegateOnClick(OnClickRubyShop);
        btnGoldShop.SetDelegateOnClick(OnClickGoldShop);
        btnShoesInfo.SetDelegateOnClick(OnClickShoesInfo);
        btnCrystalInfo.SetDelegateOnClick(OnClickCrystalInfo);
    }

    #region 재화 상점
    /// <summary>
    /// The shoe shop opens only once the beginner condition is cleared; otherwise a localized
    /// notice is shown instead of the shop.
    /// </summary>
    void OnClickShoesShop(GameObject go)
    {
        if (GameData.isClearBeginnerCondition)
        {
            Lobby.instance.GoShop(UIShopPanel.ShopType.SHOE.ToString());
        }
        else
        {
            UIGlobalNotice.instance.Open(TextDataManager.instance.GetText("SYSTEM_NOTICE_SHOP_LIMIT"), null);
        }
    }

    /// <summary>
    /// Unlike the shoe shop, the ruby and gold shops open without the beginner check, even while
    /// RefreshCurrencyDatas has them dimmed.
    /// </summary>
    void OnClickRubyShop(GameObject go)
    {
        Lobby.instance.GoShop(UIShopPanel.ShopType.RUBY.ToString());
    }

    void OnClickGoldShop(GameObject go)
    {
        Lobby.instance.GoShop(UIShopPanel.ShopType.GOLD.ToString());
    }
    #endregion

    #region 툴팁
    /// <summary>
    /// Both tooltips use fixed positions with the Top arrow and the same 5f final argument; only
    /// the text key and the position differ.
    /// </summary>
    void OnClickShoesInfo(GameObject go)
    {
        string _text = TextDataManager.instance.GetText("UI_CURRENCY_SHOES_INFO");

        UIPopupTooltip.instance.Open(_text, UIPopupTooltip.ArrowType.Top, new Vector3(-233f, 195f), 5f);
    }

    void OnClickCrystalInfo(GameObject go)
    {
        string _text = TextDataManager.instance.GetText("UI_CURRENCY_CRYSTAL_INFO");

        UIPopupTooltip.instance.Open(_text, UIPopupTooltip.ArrowType.Top, new Vector3(410f, 220f), 5f);
    }
    #endregion

    public void RefreshCurrencyDatas()
    {
        // Only the shoe widget gets the extra true argument; the other currencies use Init's
        // default.
        uiShoe.Init(GameData.shoe, true);
        uiRuby.Init(GameData.ruby);
        uiGold.Init(GameData.gold);
        uiCrystal.Init(GameData.crystal);

        // Both badges are hidden first so a refresh starts from a clean state. objRubyEvent must
        // be assigned, while objRubyBonusEvent may be null.
        objRubyEvent.gameObject.SetActive(false);
        if (objRubyBonusEvent != null)
        {
            objRubyBonusEvent.gameObject.SetActive(false);
        }

        if (GameData.isClearBeginnerCondition)
        {
            // Full alpha once the beginner condition is cleared, and 0.2 before that, so the
            // dimmed look matches the locked state.
            if (sprShoeShop != null) { sprShoeShop.alpha = 1f; }
            if (sprRubyShop != null) { sprRubyShop.alpha = 1f; }
            if (sprGoldShop != null) { sprGoldShop.alpha = 1f; }

            // The ruby event wins: the bonus badge is shown only when no ruby event is active, so
            // at most one badge is visible.
            if (GameData.IsRubyEvent())
            {
                objRubyEvent.gameObject.SetActive(true);
            }
            else if (GameData.IsRubyBonusEvent())
            {
                if (objRubyBonusEvent != null)
                {
                    objRubyBonusEvent.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            if (sprShoeShop != null) { sprShoeShop.alpha = 0.2f; }
            if (sprRubyShop != null) { sprRubyShop.alpha = 0.2f; }
            if (sprGoldShop != null) { sprGoldShop.alpha = 0.2f; }
        }
    }
}
