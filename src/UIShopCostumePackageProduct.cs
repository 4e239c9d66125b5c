using UnityEngine;

/// <summary>
/// One part of the costume package, bought with real money: its rewards, its price and the
/// purchase button. The owner is told after every payment answer, so that it shows the new state.
/// </summary>
public class UIShopCostumePackageProduct : MonoBehaviour
{
	public delegate void OnCompletePurchasePackage();

	public UILabel lblReward;
	public UICustomButton btnPurchase;
	public GameObject objPrice;
	public UISprite sprPrice;
	public UILabel lblPrice;

	private ChampionshipPackage package;
	private OnCompletePurchasePackage onCompletePurchasePackage;

	void Start()
	{
		btnPurchase.SetDelegateOnClick(OnClickPurchase);
		btnPurchase.SetPlaySound("SFX_COMMON_BUY");
	}

	void OnClickPurchase(GameObject go)
	{
		if (KakaoManager.instance.IsGuest())
		{
			UISystemPopup.instance.Open(TextDataManager.instance.GetText("SYSTEM_PAYMENT_GUEST_CONFIRM"), null, PurchaseProduct);
		}
		else
		{
			PurchaseProduct();
		}
	}

	void PurchaseProduct()
	{
		SystemPopupManager.instance.ShowLoading(true);
		DralatroManager.instance.Purchase(package.productId, OnPaymentComplete);
	}

	void OnPaymentComplete(DralatroManager.PaymentResult result_p, string desc_p)
	{
		SystemPopupManager.instance.HideLoading();

		if (result_p != DralatroManager.PaymentResult.SUCCESS && result_p != DralatroManager.PaymentResult.IABHELPER_USER_CANCELLED)
		{
			UISystemPopup.instance.Open(desc_p);
		}

		onCompletePurchasePackage();
	}

	public void RefreshData(ChampionshipPackage package_p, OnCompletePurchasePackage onCompletePurchasePackage_p)
	{
		gameObject.SetActive(true);
		package = package_p;
		onCompletePurchasePackage = onCompletePurchasePackage_p;

		// One line a reward: a costume by its name, anything else by its currency name.
		string reward = string.Empty;
		for (int i = 0; i < package_p.rewardTypes.Count; i++)
		{
			string type = package_p.rewardTypes[i];
			reward += string.Format(i == 0 ? "{0} x{1}" : "\n{0} x{1}", type.Contains("_") ? UIUtil.GetCostumeNameText(type) : UIUtil.GetCurrencyText(type), Util.GetCommaString(package_p.rewardCounts[i]));
		}
		lblReward.text = reward;

		sprPrice.spriteName = UIUtil.GetCashIconSpriteName(package_p.priceType);
		lblPrice.text = Util.GetCommaCashString(package_p.priceText);
		objPrice.transform.localPosition = new Vector3((25 + lblPrice.width) * -0.5f, 5, 0);
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}
}
