/*
 * Shows the rank-up bonus event as a gold row and a ruby row of tiers for the current reward page,
 * and lets the player claim or buy them. RefreshData reads the event entry. It marks each tier as
 * claimed, claimable or locked by comparing it with the event's gold and ruby indices and the
 * player level. It also remembers the claimable product of each row for the receive buttons. A
 * claim sends an event packet to the server, while the ruby row may instead need a payment; both
 * paths end in RefreshAfterPurchase.
 */
using UnityEngine;

public class UIShopRankUpBonus : MonoBehaviour
{
	public UILabel lblTitle;

	public UIShopRankUpBonusProduct[] uiGoldProducts;
	public UIShopRankUpBonusProduct[] uiRubyProducts;

	public UICustomButton btnReceiveGold;
	public UICustomButton btnReceiveRuby;
	public UICustomButton btnPurchaseRuby;

	public GameObject objPrice;
	public UISprite sprPrice;
	public UILabel lblPrice;

	public UILabel lblDesc;

	private RankUpBonusEventData data;
	private bool isReceptibleGold = false;
	private bool isReceptibleRuby = false;

	UIShopRankUpBonusProduct goldProduct;
	UIShopRankUpBonusProduct rubyProduct;

	#region Implements of MonoBehaviour
	void Start()
	{
		btnReceiveGold.SetDelegateOnClick(OnClickReceiveGold);
		btnReceiveGold.SetPlaySound("SFX_COMMON_RECEIVE");

		btnReceiveRuby.SetDelegateOnClick(OnClickReceiveRuby);
		btnReceiveRuby.SetPlaySound("SFX_COMMON_RECEIVE");

		btnPurchaseRuby.SetDelegateOnClick(OnClickPurchaseRuby);
	}
	#endregion

	#region Click Event
	void OnClickReceiveGold(GameObject go)
	{
		// goldProduct is set only when RefreshData finds a claimable gold tier, which is also the
		// only case in which this button is shown. The packet carries goldIndex + 1, so index 3
		// claims tier 4, and the true argument is passed only for the gold claim.
		goldProduct.StartReceiveEffect();
		WebServer.instance.SendEvent(data.CreateSendEventPacket(data.goldIndex + 1, true), OnCompleteSendEvent, true);
	}

	void OnClickReceiveRuby(GameObject go)
	{
		rubyProduct.StartReceiveEffect();
		// Works like the gold claim but uses rubyIndex + 1 and the packet's default for the extra
		// argument. This button shows only when a ruby tier is claimable and data.isReceptibleRuby
		// is set.
		WebServer.instance.SendEvent(data.CreateSendEventPacket(data.rubyIndex + 1), OnCompleteSendEvent, true);
	}

	void OnClickPurchaseRuby(GameObject go)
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
		SystemPopupManager.instance.ShowLoading();
		DralatroManager.instance.Purchase(data.productId, OnPaymentComplete);
	}
	
	void OnPaymentComplete(DralatroManager.PaymentResult result_p, string desc_p)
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

		// Runs for every payment result, including cancel and failure.
		RefreshAfterPurchase();
	}

	private void OnCompleteSendEvent()
	{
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
	public void RefreshData()
	{
		// If the event entry is missing or is not rank-up bonus data, the method returns before
		// activating the object, so the panel keeps its previous state.
		if (!GameData.eventDataDic.ContainsKey("EVT_RANKUPBONUS"))
			return;

		data = GameData.eventDataDic["EVT_RANKUPBONUS"] as RankUpBonusEventData;
		if (data == null)
			return;

		gameObject.SetActive(true);

		lblTitle.text = TextDataManager.instance.GetText("UI_SHOP_RANK_UP_BONUS_TITLE_" + data.rewardPage);

		// These flags are reset so each refresh decides the buttons afresh; goldProduct and
		// rubyProduct are not cleared and keep their last values.
		isReceptibleGold = false;
		isReceptibleRuby = false;

		int realIndex = 0;
		int state = 0;
		// Gold Refresh
		for (int i = 0; i < uiGoldProducts.Length; ++i)
		{
			if (i < data.rankUpBonuses.Count)
			{
				state = -1;
				// Converts the slot into a tier index across pages of five. For example, page 2,
				// slot 1 gives 1 + (2 - 1) * 5 = 6. The bonus entry itself is still read with slot
				// i.
				realIndex = i + (data.rewardPage - 1) * 5;
				// State 0 marks an already claimed tier. State 1 marks the next tier once the
				// player's level reaches its rank, and state 2 marks anything not yet reachable.
				// For example, goldIndex 6 with level 30 against rank 25 makes slot 1 of page 2
				// claimable.
				if (realIndex < data.goldIndex)
				{
					state = 0;
				}
				else if (realIndex == data.goldIndex)
				{
					if(GameData.level >= data.rankUpBonuses[i].rank)
					{
						state = 1;
						isReceptibleGold = true;
						goldProduct = uiGoldProducts[i];
					}
					else
					{
						state = 2;
					}
				}
				else
				{
					state = 2;
				}
				uiGoldProducts[i].RefreshData(data.rankUpBonuses[i], true, state);
			}
			else
			{
				// Slots beyond the length of the bonus list are disabled.
				uiGoldProducts[i].Disable();
			}
		}

		// Ruby Refresh
		for (int i = 0; i < uiRubyProducts.Length; ++i)
		{
			if (i < data.rankUpBonuses.Count)
			{
				state = -1;
                realIndex = i + (data.rewardPage - 1) * 5;
                if (realIndex < data.rubyIndex)
				{
					state = 0;
				}
				else if (realIndex == data.rubyIndex)
				{
					if (GameData.level >= data.rankUpBonuses[i].rank)
					{
						state = 1;
						isReceptibleRuby = true;
						rubyProduct = uiRubyProducts[i];
					}
					else
					{
						state = 2;
					}
				}
				else
				{
					state = 2;
				}

				uiRubyProducts[i].RefreshData(data.rankUpBonuses[i], false, state);
			}
			else
			{
				uiRubyProducts[i].Disable();
			}
		}

		if (isReceptibleGold)
		{
			btnReceiveGold.gameObject.SetActive(true);
		}
		else
		{
			btnReceiveGold.gameObject.SetActive(false);
		}

		// A claimable ruby tier shows the receive button when the event data allows receiving.
		// Otherwise it shows the purchase button with its price, centred at x = (25 + label width)
		// * -0.5.
		if (isReceptibleRuby)
		{
			if (data.isReceptibleRuby)
			{
				btnReceiveRuby.gameObject.SetActive(true);
				btnPurchaseRuby.gameObject.SetActive(false);
			}
			else
			{
				btnReceiveRuby.gameObject.SetActive(false);
				btnPurchaseRuby.gameObject.SetActive(true);

				sprPrice.spriteName = UIUtil.GetCashIconSpriteName(data.priceType);
				lblPrice.text = Util.GetCommaCashString(data.priceText);
				objPrice.transform.localPosition = new Vector3((25 + lblPrice.width) * -0.5f, 5, 0);
			}
		}
		else
		{
			btnReceiveRuby.gameObject.SetActive(false);
			btnPurchaseRuby.gameObject.SetActive(false);
		}

		lblDesc.text = TextDataManager.instance.GetText("UI_SHOP_RANK_UP_BONUS_DESC");
	}
	#endregion
}
