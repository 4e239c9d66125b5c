/*
 * RefreshData keeps the price, splits its product text into a type and an amount, and then draws
 * the icon, amount, badge and price. A click goes ahead only when the player can pay, and it asks
 * for confirmation first. Confirming sends the purchase. The callback refreshes the lobby menus
 * and opens the currency notice when GameData reports a currency change.
 */
using UnityEngine;

/// <summary>
/// A product of the gold page: an amount of gold or shoes ("TYPE:amount") bought with another
/// currency; a text shows as its bonus badge.
/// </summary>
public class UIShopGoldProduct : MonoBehaviour
{
	public UISprite sprProduct;
	public UILabel lblValue;
	public GameObject objBadge;
	public UILabel lblBadge;
	public UICustomButton btnPurchase;
	public UISprite sprPrice;
	public UILabel lblPrice;

	private PriceData priceData;
	private string productType;
	private int productValue;

	void Start()
	{
		btnPurchase.SetDelegateOnClick(OnClickPurchase);
	}

	void OnClickPurchase(GameObject go)
	{
		// priceData is null until RefreshData runs, so a click before then does nothing.
		if (priceData != null && GameData.IsEnoughPrice(priceData))
		{
			UISystemPopup.instance.Open(TextDataManager.instance.GetText("UI_SHOP_GOLD_PURCHASE_CONFIRM", priceData.priceValue, UIUtil.GetCurrencyText(priceData.priceType), productValue, UIUtil.GetCurrencyText(productType)),
				"SFX_COMMON_BUY", null, PurchaseProduct);
		}
	}

	void PurchaseProduct()
	{
		WebServer.instance.SendPurchaseProduct(GameData.PRICE_GOLD_PRODUCT, priceData.id, priceData.priceData, OnCompletePurchase);
	}

	void OnCompletePurchase()
	{
		Lobby.instance.RefreshMenuDatas();
		if (GameData.isChangedCurrency)
			UIGlobalCurrency.instance.OpenWithCenterNotice();
	}

	public void RefreshData(PriceData priceData_p)
	{
		priceData = priceData_p;

		string[] product = priceData_p.product.Split(':');
		productType = product[0];
		// A product text without a ":" part gets amount 0; e.g. "GOLD:5000" gives type GOLD and
		// amount 5000.
		productValue = product.Length > 1 ? Util.ParseInt(product[1]) : 0;

		sprProduct.spriteName = UIUtil.GetCurrencyIconSpriteName(productType, true);
		lblValue.text = string.Format("x{0}", Util.GetCommaString(productValue));

		objBadge.SetActive(!string.IsNullOrEmpty(priceData_p.text));
		lblBadge.text = priceData_p.text;

		sprPrice.spriteName = UIUtil.GetCurrencyIconSpriteName(priceData_p.priceType);
		lblPrice.text = Util.GetCommaString(priceData_p.priceValue);
	}
}
