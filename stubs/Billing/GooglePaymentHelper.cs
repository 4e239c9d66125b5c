// Stand-in for the Java side of the game's Google Play billing plugin
// (com.dralatro.googlepaymenthelper.GooglePaymentHelper), reached through the engine's
// AndroidJavaClass. There is no store: a purchase answers unpaid (response 6, the payment was
// declined) unless a test has set answerPaid for its own purchase. The plugin answers the game with
// a JSON message ({"method", "response", "message", "productId", "orderId", "purchaseToken"}) to
// the object and method given to initUnity; a paid product stays owned until it is consumed.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

[JavaClass("com.dralatro.googlepaymenthelper.GooglePaymentHelper")]
public class GooglePaymentHelper
{
    public const int RESPONSE_OK = 0;
    public const int RESPONSE_ERROR = 6;
    public const int RESPONSE_ITEM_ALREADY_OWNED = 7;

    /// <summary>Stand-in only: a test sets this for its own purchase; the next purchase is paid, and it goes back to false.</summary>
    public static bool answerPaid;

    static GooglePaymentHelper instance;
    readonly HashSet<string> owned = new HashSet<string>();
    string gameObject = "";
    string cbMethod = "";
    int orderCount;

    public static GooglePaymentHelper getInstance() { return instance ?? (instance = new GooglePaymentHelper()); }

    public void initUnity(string gameObject, string cbMethod)
    {
        this.gameObject = gameObject;
        this.cbMethod = cbMethod;
    }

    public void purchase(string productId, string payload)
    {
        Dictionary<string, object> answer = new Dictionary<string, object> { ["method"] = "purchase", ["productId"] = productId };
        if (!answerPaid)
        {
            answer["response"] = RESPONSE_ERROR;
            answer["message"] = "Payment declined";
        }
        else if (owned.Contains(productId))
        {
            answer["response"] = RESPONSE_ITEM_ALREADY_OWNED;
            answer["message"] = "Item already owned";
        }
        else
        {
            owned.Add(productId);
            answer["response"] = RESPONSE_OK;
            answer["message"] = "OK";
            answer["orderId"] = "GPA.0000-" + ++orderCount;
            answer["purchaseToken"] = productId + "." + payload + "." + orderCount;
        }
        answerPaid = false;
        UnityPlayer.UnitySendMessage(gameObject, cbMethod, JsonConvert.SerializeObject(answer));
    }

    public void consume(string productId)
    {
        owned.Remove(productId);
    }
}
