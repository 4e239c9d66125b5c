using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// Real-money purchases through Google Play billing (GooglePaymentHelperBridge). The store answers
/// on this object's OnPaymentHelperMessage; a paid purchase goes to the game server, which grants
/// the product, and is then consumed. Each Purchase calls back once, with the result and the text
/// to show for it.
/// </summary>
public class DralatroManager : MonoBehaviour
{
	public enum PaymentResult
	{
		SUCCESS,
		PAYMENT_COMPLETED_AND_COMPLETED_RECEIPT,
		IABHELPER_USER_CANCELLED,
		PAYMENT_FAILED,
	}

	public delegate void OnPaymentComplete(PaymentResult result_p, string desc_p);

	// Billing response codes of the store's answers.
	private const int RESPONSE_OK = 0;
	private const int RESPONSE_USER_CANCELED = 1;

	private static DralatroManager _instance;
	public static DralatroManager instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("DralatroManager");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<DralatroManager>();
				GooglePaymentHelperBridge.instance.Init(go.name, "OnPaymentHelperMessage");
			}
			return _instance;
		}
	}

	private OnPaymentComplete onPaymentComplete;

	public void Purchase(string productId_p, OnPaymentComplete onPaymentComplete_p)
	{
		onPaymentComplete = onPaymentComplete_p;
		// The player's id rides with the purchase as its payload, so the receipt names its buyer.
		GooglePaymentHelperBridge.instance.Purchase(productId_p, WebServer.instance.userID);
	}

	public void CopyClipboardUserId(string userId_p, string noticeText_p)
	{
		GUIUtility.systemCopyBuffer = userId_p;
		UIGlobalNotice.instance.Open(noticeText_p);
	}

	/// <summary>
	/// The store's answer, JSON: method, response (a billing response code), message and, for a
	/// paid purchase, productId, orderId and purchaseToken.
	/// </summary>
	void OnPaymentHelperMessage(string message_p)
	{
		Dictionary<string, string> message = JsonReader.Deserialize<Dictionary<string, string>>(message_p);
		if (message["method"] != "purchase")
			return;

		switch (Util.ParseInt(message["response"]))
		{
			case RESPONSE_OK:
				string productId = message["productId"];
				WebServer.instance.SendPayment(productId, message["orderId"], message["purchaseToken"], () => {
					GooglePaymentHelperBridge.instance.Consume(productId);
					Complete(PaymentResult.SUCCESS, TextDataManager.instance.GetText("SYSTEM_PAYMENT_SUCCESS"));
				}, popup_p => Complete(PaymentResult.PAYMENT_FAILED, popup_p.text));
				break;
			case RESPONSE_USER_CANCELED:
				Complete(PaymentResult.IABHELPER_USER_CANCELLED, string.Empty);
				break;
			default:
				Complete(PaymentResult.PAYMENT_FAILED, TextDataManager.instance.GetText("SYSTEM_PAYMENT_FAIL", message["message"]));
				break;
		}
	}

	void Complete(PaymentResult result_p, string desc_p)
	{
		OnPaymentComplete callback = onPaymentComplete;
		onPaymentComplete = null;
		if (callback != null)
			callback(result_p, desc_p);
	}
}
