/*
 * Shows a costume box or a special box shop entry, chosen by the flag passed to RefreshData, and
 * buys it with gold or ruby. RefreshData looks up the matching event data, sets the texts, hides
 * any sold-out button and moves the other one to the centre. A button click checks the balance and
 * asks for confirmation, then sends an event packet. When the reply arrives, the lobby menus
 * refresh and the box-opening popup shows GameData.openBoxResultDatas.
 */
using UnityEngine;

public class UIShopCostumeBox : MonoBehaviour 
{
	public UILabel lblTitle;
	public UILabel lblDesc;
	public UILabel lblDesc2;
	public UILabel lblDesc3;

	public UIEffect bgEff;
	public UIEffect iconEff;

	public UICustomButton btnInfo;

	public UICustomButton btnGold;
	public UILabel lblGoldIndex;
	public UILabel lblPriceGold;

	public UICustomButton btnRuby;
	public UILabel lblRubyIndex;
	public UILabel lblPriceRuby;

	public GameObject objSoldOut;

	/// <summary>
	/// Only RefreshData sets this. It keeps its previous value when the event key is missing, and
	/// the click handlers check it for null.
	/// </summary>
	ConstumeBoxEventData data = null;
	bool isCostumeBox = false;

	void Start()
	{
		btnInfo.SetDelegateOnClick(OnClickInfo);
		btnGold.SetDelegateOnClick(OnClickGold);
		btnRuby.SetDelegateOnClick(OnClickRuby);
	}

	void OnClickInfo(GameObject go)
	{
		UIGlobalWebView.instance.Open(GameData.GetGuideUrl("GUIDEURL_SHOP_3"), null);
	}

	void OnClickGold(GameObject go)
	{
		// The confirmation opens only when data exists and the balance covers the gold price;
		// otherwise the click does nothing.
		if(data != null &&  GameData.IsEnoughPrice(new PriceData("GOLD", data.goldPrice)))
		{
			UISystemPopup.instance.Open(TextDataManager.instance.GetText(isCostumeBox ? "UI_SHOP_COSTUME_BOX_PURCHASE_CONFIRM" : "UI_SHOP_SPECIAL_BOX_PURCHASE_CONFIRM", data.goldPrice, UIUtil.GetCurrencyText("GOLD")), "SFX_COMMON_BUY", null, PurchaseBuyGold);
		}		
	}

	void OnClickRuby(GameObject go)
	{
		if(data != null &&  GameData.IsEnoughPrice(new PriceData("RUBY", data.rubyPrice)))
		{
			UISystemPopup.instance.Open(TextDataManager.instance.GetText(isCostumeBox ? "UI_SHOP_COSTUME_BOX_PURCHASE_CONFIRM" : "UI_SHOP_SPECIAL_BOX_PURCHASE_CONFIRM", data.rubyPrice, UIUtil.GetCurrencyText("RUBY")), "SFX_COMMON_BUY", null, PurchaseByRuby);
		}
	}

	void PurchaseBuyGold()
	{
		// The gold path passes true to the packet builder and the ruby path passes false.
		WebServer.instance.SendEvent(data.CreateSendEventPacket(true), OnCompleteSendEvent);
	}

	void PurchaseByRuby()
	{
		WebServer.instance.SendEvent(data.CreateSendEventPacket(false), OnCompleteSendEvent);
	}

	void OnCompleteSendEvent()
	{
		Lobby.instance.RefreshMenuDatas();
		UIPopupOpenBox.instance.Open(UIPopupOpenBox.BoxType.Shop, GameData.openBoxResultDatas);
	}

	public void RefreshData(bool isCostumeBox_p)
	{
		isCostumeBox = isCostumeBox_p;

		// Both effects restart on every refresh, even when the method returns early because event
		// data is missing.
		bgEff.Init();
		bgEff.StartEffect(true);

		iconEff.Init();
		iconEff.StartEffect(true);

		if(isCostumeBox_p)
		{
			if(!GameData.eventDataDic.ContainsKey("EVT_COSTUMEBOX"))
				return;
			data = GameData.eventDataDic["EVT_COSTUMEBOX"] as ConstumeBoxEventData;
		}
		else
		{
			if(!GameData.eventDataDic.ContainsKey("EVT_SPECIALBOX"))
				return;
			data = GameData.eventDataDic["EVT_SPECIALBOX"] as ConstumeBoxEventData;
		}

		if(data == null)
			return;

		lblTitle.text = TextDataManager.instance.GetText(isCostumeBox_p ? "UI_SHOP_COSTUME_BOX_TITLE" : "UI_SHOP_SPECIAL_BOX_TITLE");
		lblDesc.text = TextDataManager.instance.GetText(isCostumeBox ? "UI_SHOP_COSTUME_BOX_DESC" : "UI_SHOP_SPECIAL_BOX_DESC");
		lblDesc2.text = TextDataManager.instance.GetText(isCostumeBox ? "UI_SHOP_COSTUME_BOX_DESC2" : "UI_SHOP_SPECIAL_BOX_DESC2");
		lblDesc3.text = TextDataManager.instance.GetText("UI_SHOP_COSTUME_BOX_DESC3");

		// When one currency is sold out, the remaining button moves to x 0; otherwise gold sits at
		// -138 and ruby at 138. Each block places the other currency's button, so both blocks must
		// run to get the final layout.
		if(data.isGoldSoldOut)
		{
			btnGold.gameObject.SetActive(false);
			btnRuby.transform.localPosition = new Vector3(0, -190, 0);
		}
		else
		{
			btnGold.gameObject.SetActive(true);
			lblGoldIndex.text = string.Format("{0}회차", data.goldIndex);
			lblPriceGold.text = Util.GetCommaString(data.goldPrice);
			btnRuby.transform.localPosition = new Vector3(138, -190, 0);
		}

		if(data.isRubySoldOut)
		{
			btnRuby.gameObject.SetActive(false);
			btnGold.transform.localPosition = new Vector3(0, -190, 0);
		}
		else
		{
			btnRuby.gameObject.SetActive(true);
			lblRubyIndex.text = string.Format("{0}회차", data.rubyIndex);
			lblPriceRuby.text = Util.GetCommaString(data.rubyPrice);
			btnGold.transform.localPosition = new Vector3(-138, -190, 0);
		}

		// The sold-out overlay appears only when both currencies are sold out.
		if(data.isGoldSoldOut && data.isRubySoldOut)
		{
			objSoldOut.gameObject.SetActive(true);
		}
		else
		{
			objSoldOut.gameObject.SetActive(false);
		}
	}
}
