/*
 * Fills the ruby shop with a fixed description, a second line that appears only during a ruby
 * event, and one product widget per slot.
 */
using UnityEngine;

public class UIShopRuby : MonoBehaviour
{
    public UILabel lblDesc;
    public UILabel lblDesc2;

    public UIShopRubyProduct[] uiProducts;    

    public void RefreshData()
    {
        lblDesc.text = TextDataManager.instance.GetText("UI_SHOP_RUBY_DESC");

        if (GameData.IsRubyEvent())
        {
            lblDesc2.text = TextDataManager.instance.GetText("UI_SHOP_RUBY_DESC2");
        }
        else
        {
            lblDesc2.text = string.Empty;
        }

        for (int i = 0; i < uiProducts.Length; ++i)
        {
            // Slot i takes price entry i, so the price list needs at least as many entries as
            // uiProducts.
            uiProducts[i].RefreshData(GameData.GetRubyPriceDatas()[i]);
        }
    }
}
