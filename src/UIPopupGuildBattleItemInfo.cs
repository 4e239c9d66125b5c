/*
 * A popup, loaded on demand, that describes the guild battle item for one play type, shows its
 * price and offers an enable button. Open fills the icon, title and description for the play type,
 * writes the cost and stores the caller's callback. Clicking enable runs that callback and then
 * closes the popup.
 */
using UnityEngine;

public class UIPopupGuildBattleItemInfo : UIPopupBase
{
    /// <summary>
    /// Callback the caller passes to Open; it is run when the enable button is clicked.
    /// </summary>
    public delegate void OnCompleteEnableItem();

    private static UIPopupGuildBattleItemInfo _instance;

    public UILabel lblTitle;
    public UISprite sprItemIcon;
    public UILabel lblItemDesc;
    public UILabel lblPsDesc;
    public UISprite sprCostType;
    public UILabel lblCost;
    public UILabel lblEnableText;
    public UICustomButton btnEnable;
    OnCompleteEnableItem onCompleteEnableItem;

    /// <summary>
    /// The prefab is loaded from the resource path on first access and again after OnDestroy has
    /// cleared _instance.
    /// </summary>
    public static UIPopupGuildBattleItemInfo instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = ResourceManager.instance.LoadResource<UIPopupGuildBattleItemInfo>("UIPopup/UIPopupGuildBattleItemInfo");
            }
            return _instance;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        _instance = null;

        lblTitle = null;
        sprItemIcon = null;
        lblItemDesc = null;
        lblPsDesc = null;
        sprCostType = null;
        lblCost = null;
        lblEnableText = null;
        btnEnable = null;
        onCompleteEnableItem = null;
    }

    protected override void Start()
    {
        base.Start();

        btnEnable.SetDelegateOnClick(OnClickEnable);
    }

    /// <summary>
    /// The callback may be null. It runs before Close, so it executes while the popup is still
    /// open.
    /// </summary>
    void OnClickEnable(GameObject go)
    {
        if (onCompleteEnableItem != null)
        {
            onCompleteEnableItem();
        }
        Close();
    }

    /// <summary>
    /// Each call replaces the stored callback. A play type outside the three cases leaves the icon,
    /// title and description from the previous opening. A null price leaves the old cost text in
    /// place; a priceValue of 30 displays as "x30".
    /// </summary>
    public void Open(GuildBattleData.GuildBattlePlayType playType_p, PriceData guildBattleItemPriceData_p, OnCompleteEnableItem onCompleteEnableItem_p)
    {
        Open();

        onCompleteEnableItem = onCompleteEnableItem_p;

        RefreshTextDatas();
        switch (playType_p)
        {
            case GuildBattleData.GuildBattlePlayType.Speedrun:
                {
                    sprItemIcon.spriteName = "Icon_Guild_Item_SpeedRun01";
                    lblTitle.text = TextDataManager.instance.GetText("POPUP_GUILDITEM_TITLE_SPEEDRUN");
                    lblItemDesc.text = TextDataManager.instance.GetText("POPUP_GUILDITEM_DESC_SPEEDRUN");
                }
                break;
            case GuildBattleData.GuildBattlePlayType.Survival:
                {
                    sprItemIcon.spriteName = "Icon_Guild_Item_Survival01";
                    lblTitle.text = TextDataManager.instance.GetText("POPUP_GUILDITEM_TITLE_SURVIVAL");
                    lblItemDesc.text = TextDataManager.instance.GetText("POPUP_GUILDITEM_DESC_SURVIVAL");
                }
                break;
            case GuildBattleData.GuildBattlePlayType.Picopico:
                {
                    sprItemIcon.spriteName = "Icon_Guild_Item_Hunting01";
                    lblTitle.text = TextDataManager.instance.GetText("POPUP_GUILDITEM_TITLE_PICOPICO");
                    lblItemDesc.text = TextDataManager.instance.GetText("POPUP_GUILDITEM_DESC_PICOPICO");
                }
                break;
        }
        if (guildBattleItemPriceData_p != null)
        {
            lblCost.text = string.Format("x{0}", guildBattleItemPriceData_p.priceValue);
        }
    }

    /// <summary>
    /// Fixed texts that do not depend on the play type.
    /// </summary>
    void RefreshTextDatas()
    {
        lblPsDesc.text = TextDataManager.instance.GetText("POPUP_GUILDITEM_DESC");
        lblEnableText.text = TextDataManager.instance.GetText("POPUP_GUILDITEM_BUTTON_ENABLE");
    }
}
