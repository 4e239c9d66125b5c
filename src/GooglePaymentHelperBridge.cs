/// <summary>
/// Thin wrapper that forwards billing calls to the Java GooglePaymentHelper singleton through JNI.
/// </summary>
public class GooglePaymentHelperBridge
{
    private static GooglePaymentHelperBridge _instance = null;
    private UnityEngine.AndroidJavaObject googlePaymentHelper;

    public static GooglePaymentHelperBridge instance
    {
        get
        {
            // The Java helper is fetched on first access, so this only works where the Android
            // Java class is available.
            if ( _instance == null )
            {
                _instance = new GooglePaymentHelperBridge();
                _instance.InitHelperBridge();
            }

            return _instance;
        }
    }

    private void InitHelperBridge()
    {
        using ( var sample = new UnityEngine.AndroidJavaClass( "com.dralatro.googlepaymenthelper.GooglePaymentHelper" ) )
        {
            // Every later call goes through this object, so if getInstance fails here, every
            // method of the bridge fails.
            googlePaymentHelper = sample.CallStatic<UnityEngine.AndroidJavaObject>( "getInstance", new object[] { } );
        }
    }

    /// <summary>
    /// Debug 모드를 설정 합니다.
    /// </summary>
    /// <param name="debugMode"></param>
    public void SetDebugMode( bool debugMode )
    {
        googlePaymentHelper.Call( "setDebugMode", new object[] { debugMode } );
    }

    /// <summary>
    /// Google Play Billing과 통신을 시작합니다.
    /// </summary>
    /// <param name="gameObject">unity의 callback을 받을 gameObject 이름</param>
    /// <param name="cbMethod">callback을 받을 Method 이름 </param>
    public void Init( string gameObject, string cbMethod )
    {
        // gameObject is a GameObject name and cbMethod is a method name on it, both passed as
        // strings to the Java side.
        googlePaymentHelper.Call( "initUnity", new object[] { gameObject, cbMethod } );
    }

    /// <summary>
    /// in-app 상품 정보를 가져오기 위해 상품 ID 리스트를 설정한다. 
    /// </summary>
    /// <param name="skuList">상품 ID 리스트</param>
    public void SetSkuList( System.Collections.Generic.List<string> skuList )
    {
        // The list is converted to a string array before the call, so a null list throws before
        // anything reaches Java.
        googlePaymentHelper.Call( "setSkuList", new object[] { skuList.ToArray() } );
    }

    /// <summary>
    /// subscription in-app 상품 정보를 가져오기 위해 상품 ID 리스트를 설정한다.
    /// </summary>
    /// <param name="subsSkuList">상품 ID 리스트</param>
    public void SetSubsSkuList( System.Collections.Generic.List<string> subsSkuList )
    {
        googlePaymentHelper.Call( "setSubsSkuList", new object[] { subsSkuList.ToArray() } );
    }

    /// <summary>
    /// Inventory 정보를 업데이트 합니다. 이 정보엔 구매한 purchase item 정보가 포함됩니다.
    /// </summary>
    public void UpdateInventory()
    {
        googlePaymentHelper.Call( "updateInventory", new object[] { } );
    }

    /// <summary>
    /// Inventory의 SkuDetails를 JSON 형태로 반환합니다.
    /// </summary>
    /// <returns>Inventory의 SkuDetails를 JSON으로 변환한 string입니다.</returns>
    public string GetAllSkuDetails()
    {
        return googlePaymentHelper.Call<string>( "getAllSkuDetails", new object[] { } );
    }

    /// <summary>
    /// Inventory에서 Purchase List를 JSON 형태로 반환합니다.
    /// </summary>
    /// <returns>Inventory의 Purchase List를 JSON으로 변환한 string입니다.</returns>
    public string GetAllPurchases()
    {
        return googlePaymentHelper.Call<string>( "getAllPurchases", new object[] { } );
    }

    /// <summary>
    /// Google play billing API를 통해 purchase coroutine을 시작합니다.
    /// </summary>
    /// <param name="productId">purchase를 위한 상품 ID</param>
    /// <param name="payload">unity의 callback에서 PushConsumptionNotification을 할때 다시 넘어오는 payload 값</param>
    public void Purchase( string productId, string payload )
    {
        googlePaymentHelper.Call( "purchase", new object[] { productId, payload } );
    }
    /// <summary>
    /// in-app 상품에 대해 소비 coroutine을 시작합니다.
    /// </summary>
    /// <param name="productId">소비하려는 상품의 ID</param>
    public void Consume( string productId )
    {
        googlePaymentHelper.Call( "consume", new object[] { productId } );
    }


    public void Subscribe( string productId, string payload )
    {
        // Method names are looked up by exact string on the Java side, so the capital "S" here
        // must match the plugin's method name.
        googlePaymentHelper.Call( "Subscribe", new object[] { productId, payload } );
    }
}
