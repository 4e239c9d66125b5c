/*
 * Fills one rank-up bonus reward row: the rank label, a gold or ruby icon, and the reward amount.
 * state_p picks one of three looks. States 0 and 2 use the inactive background, and state 1 uses
 * the active one. State 0 greys out the icon, hides the rank and shows the completed label.
 * RefreshData also resets the receive effect, and StartReceiveEffect plays it, so the effect
 * should be started after a refresh.
 */
using UnityEngine;

public class UIShopRankUpBonusProduct : MonoBehaviour
{
    //-- Inspector values

    public GameObject objBackgroundActive;
    public GameObject objBackgroundDeactive;
    public UILabel lblCompletedText;

    public UILabel lblRank;

    public UISprite sprReward;
    public UILabel lblReward;

    public UIEffect uiEffectReceive;


    //-- Methods

    //-----------------------------------------------------------------------------------
    public void RefreshData(RankUpBonus data_p, bool isGold_p, int state_p)
    {
        gameObject.SetActive(true);

        lblRank.text = string.Format("Rank.{0}", data_p.rank);

        sprReward.spriteName = UIUtil.GetCurrencyIconSpriteName(isGold_p ? "GOLD" : "RUBY", true);
        // Only state 0 greys out the icon and tints it; states 1 and 2 show it at full colour.
        sprReward.GrayScale(state_p == 0);
        sprReward.color = Util.HexToColor(state_p == 0 ? "95A6C7FF" : "ffffff");
        // isGold_p picks both the icon and which amount is shown, data_p.gold or data_p.ruby.
        lblReward.text = string.Format("x{0}", Util.GetCommaString(isGold_p ? data_p.gold : data_p.ruby));

        // Everything is hidden first so each case below only turns on its own parts. A state other
        // than 0, 1 or 2 leaves all four hidden and keeps lblReward's previous colour.
        objBackgroundActive.gameObject.SetActive(false);
        objBackgroundDeactive.gameObject.SetActive(false);
        lblRank.gameObject.SetActive(false);
        lblCompletedText.gameObject.SetActive(false);
        switch (state_p)
        {
            case 0:
                objBackgroundDeactive.gameObject.SetActive(true);
                lblCompletedText.gameObject.SetActive(true);
                lblReward.color = Util.HexToColor("4C4F61FF");
                break;
            case 1:
                objBackgroundActive.gameObject.SetActive(true);
                lblRank.gameObject.SetActive(true);
                lblRank.color = Util.HexToColor("ffffff");
                lblReward.color = Util.HexToColor("1E3165FF");
                break;
            case 2:
                objBackgroundDeactive.gameObject.SetActive(true);
                lblRank.gameObject.SetActive(true);
                lblRank.color = Util.HexToColor("8C97BCFF");
                lblReward.color = Util.HexToColor("677193FF");
                break;
        }

        // The effect is reset on every refresh, so a receive effect started earlier does not carry
        // over to the new data.
        uiEffectReceive.Init();
    }

    //-----------------------------------------------------------------------------------
    public void StartReceiveEffect()
    {
        uiEffectReceive.StartEffect(true);
    }

    //-----------------------------------------------------------------------------------
    public void Disable()
    {
        gameObject.SetActive(false);
    }
}
