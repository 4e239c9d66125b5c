/*
 * Shows one championship package offer in the shop and runs its in-app purchase. RefreshData
 * stores the package and a completion callback, fills the reward icons and then shows one state
 * panel: sold out, timed out, locked, or purchasable with a price and an optional countdown. A
 * click may first ask a guest account to confirm, then goes to PurchaseProduct. The payment result
 * hides the loading overlay and invokes the stored callback, and the countdown's expiry invokes
 * the same callback. RefreshData must run before a purchase so that the package is set.
 */
using UnityEngine;
using System.Collections;

public class UIShopChampionshipPackageProduct : MonoBehaviour 
{
	public GameObject objadge;
	public UILabel lblBadge;

	public UISprite sprChampionshipIcon;
	public UISprite sprReward;
	public UILabel lblReward;

	public UISprite sprReward2;
	public UILabel lblReward2;

	public UISprite sprPlus;

	public GameObject objPurchase;
	public UILabel lblPurchase;
	public UITimer uiTimer;
	public UICustomButton btnPurchase;
	public GameObject objPrice;
	public UISprite sprPrice;
	public UILabel lblPrice;

	public GameObject objLock;

	public GameObject objTimeOut;

	public GameObject objSoldOut;

	public delegate void OnCompletePurchasePackage();
	OnCompletePurchasePackage onCompletePurchasePackage;

	ChampionshipPackage championshipPackage = null;

	void Start()
	{
		btnPurchase.SetDelegateOnClick(OnClickPurchase);
		btnPurchase.SetPlaySound("SFX_COMMON_BUY");
	}


	/// <summary>
	/// Guest accounts must confirm in a system popup before paying, and the popup's confirm action
	/// is PurchaseProduct itself.
	/// </summary>
	void OnClickPurchase(GameObject go)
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

	void PurchaseProduct()
	{
		SystemPopupManager.instance.ShowLoading(true);
		// The loading overlay shown above is hidden only in OnPaymentComplete, so it stays up
		// until the payment call reports back.
		DralatroManager.instance.Purchase(championshipPackage.productId, OnPaymentComplete);
	}

	private void OnPaymentComplete(DralatroManager.PaymentResult result_p, string desc_p)
	{
		SystemPopupManager.instance.HideLoading();

		// A user cancel shows no popup, and any other result except a completed payment with a
		// completed receipt shows desc_p. In every case the callback below still runs, so the
		// owner refreshes either way.
		if (result_p == DralatroManager.PaymentResult.IABHELPER_USER_CANCELLED)
		{
		}
		// 결제실패
		else if (result_p != DralatroManager.PaymentResult.PAYMENT_COMPLETED_AND_COMPLETED_RECEIPT)
		{
			UISystemPopup.instance.Open(desc_p);
		}

		if (onCompletePurchasePackage != null)
			onCompletePurchasePackage();
	}

	public void RefreshData(ChampionshipPackage data_p, OnCompletePurchasePackage onCompletePurchasePackage_p)
	{
		championshipPackage = data_p;
		onCompletePurchasePackage = onCompletePurchasePackage_p;

		objadge.gameObject.SetActive(false);


		// A reward slot is filled only when the list has that many entries, and rewardCounts is
		// read at the same index. A slot past the count keeps whatever it showed before.
		if(data_p.rewardTypes.Count > 0)
		{
			sprReward.spriteName = UIUtil.GetCurrencyIconSpriteName(data_p.rewardTypes[0], true);
			sprReward.GrayScale(!data_p.IsPossibleToPurchase());
			lblReward.text = string.Format("x{0}", Util.GetCommaString(data_p.rewardCounts[0]));
			lblReward.color = Util.HexToColor(data_p.IsPossibleToPurchase() ? "203158" : "959292");
		}

		if(data_p.rewardTypes.Count > 1)
		{
			sprReward2.spriteName = UIUtil.GetCurrencyIconSpriteName(data_p.rewardTypes[1], true);
			sprReward2.GrayScale(!data_p.IsPossibleToPurchase());
			lblReward2.text = string.Format("x{0}", Util.GetCommaString(data_p.rewardCounts[1]));
			lblReward2.color = Util.HexToColor(data_p.IsPossibleToPurchase() ? "203158" : "959292");
		}

		// When the package cannot be bought, the icons turn grey and the labels and plus sign use
		// the 959292 colour.
		sprPlus.color = Util.HexToColor(data_p.IsPossibleToPurchase() ? "4EB5F0FF" : "959292");

		// All four state panels are hidden first, so only one is shown below, checked in the order
		// sold out, expired, locked, purchasable.
		objPurchase.gameObject.SetActive(false);
		objSoldOut.gameObject.SetActive(false);
		objTimeOut.gameObject.SetActive(false);
		objLock.gameObject.SetActive(false);

		if(data_p.isPurchased)
		{
			objSoldOut.gameObject.SetActive(true);
		}
		else if(data_p.isExpired || (data_p.leftSec > 0 && data_p.leftSec - (int)Time.realtimeSinceStartup <= 0))
		{
			objTimeOut.gameObject.SetActive(true);
		}
		else if(data_p.isLocked)
		{
			objLock.gameObject.SetActive(true);
		}
		else
		{
			objPurchase.gameObject.SetActive(true);

			sprPrice.spriteName = UIUtil.GetCashIconSpriteName(data_p.priceType);
			lblPrice.text = Util.GetCommaCashString(data_p.priceText);
			// Centres the price group from the label width. For example, a label 100 wide gives x
			// = (25 + 100) * -0.5 = -62.5.
			objPrice.transform.localPosition = new Vector3((25 + lblPrice.width) * -0.5f, 5, 0);

			if(data_p.leftSec > 0)
			{
				uiTimer.gameObject.SetActive(true);

				// 타이머 초기화
				uiTimer.Init(data_p.leftSec, OnCompleteTimer);

				// The timer label's width changes as its digits change, so its position is
				// recomputed every frame.
				StartUpdateTimerPosition();
			}
			else
			{
				uiTimer.gameObject.SetActive(false);
			}
		}
	}

	void OnCompleteTimer()
	{
		if(onCompletePurchasePackage != null)
			onCompletePurchasePackage();
	}

	void StartUpdateTimerPosition()
	{
		// Stopping by name first keeps a single repositioning loop when RefreshData runs again.
		StopCoroutine("UpdateTimerPosition");
		StartCoroutine("UpdateTimerPosition");
	}

	IEnumerator UpdateTimerPosition()
	{
		while(true)
		{
			// Runs until it is stopped by name or the GameObject is deactivated. For example, a
			// time label 90 wide puts the timer at x = -50.
			uiTimer.transform.localPosition = new Vector3((uiTimer.lblTime.width + 10) * -0.5f, -105, 0);
			yield return null;
		}
	}
}
