/*
 * Shows a global popup that hosts a web page through WebViewer, with a back button visible only
 * while the page reports it can go back. Open picks one of three outcomes from network
 * reachability and the URL, and every path that ends the popup runs Close, which fires the stored
 * completion callback and then destroys the web view.
 */
using UnityEngine;

/// <summary>
/// 이 라이브러리는 웹 페이지를 여는 라이브러리 입니다.
/// </summary>
public class UIGlobalWebView : UIGlobalBase
{
	// __instance__ _______________________________________ __instance__ //
	private static UIGlobalWebView _instance = null;

	public static UIGlobalWebView instance
	{
		get
		{
			if (_instance == null)
			{
				// Loaded lazily on first access; OnDestroy clears the cached reference so the next
				// access loads a fresh one.
				_instance = ResourceManager.instance.LoadResource<UIGlobalWebView>(
					"UIGlobal/UIGlobalWebView");
			}
			
			return _instance;
		}
	}

	// __public_______________________________ __public__ //
    public UICustomButton btnGoBack;

	// __private_____________________________ __private__ //
	private OnComplete onComplete = null;

	// __system_func_____________________ __system_func__ //
	protected override void OnDestroy()
	{
		base.OnDestroy();

		 _instance = null;

        btnGoBack = null;
	}
	
	protected override void Start()
	{
		base.Start();

        btnGoBack.SetDelegateOnClick(OnClickGoBack);
	}

    private void OnClickGoBack(GameObject go)
    {
        WebViewer.instance.GoBack();
    }

	/// <summary>
	/// 웹 페이지를 엽니다.
	/// </summary>
	public void Open(string url_p = "http://community.example/game", OnComplete onComplete_p = null)
	{
		base.Open();
		
		onComplete = onComplete_p;

        // Stays hidden until OnRefreshPage reports a page that can go back.
        btnGoBack.gameObject.SetActive(false);

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            // Close is the popup callback, so dismissing the error still runs onComplete and tears
            // down the web view.
            UISystemPopup.instance.Open(ErrorMsg.GetErrStr(1), Close);
        }
        else if (!string.IsNullOrEmpty(url_p))
        {
            WebViewer.instance.OpenURL(url_p, widthRate:0.17f, heightRate:0.17f,
                x:0.05f, y:0.05f, onRefresh:OnRefreshPage);
        }
        else
        {
            Close();
        }
	}

    private void OnRefreshPage(bool canGoBack_p)
    {
        btnGoBack.gameObject.SetActive(canGoBack_p);
    }

	protected override void Close()
    {
        base.Close();

		if (onComplete != null)
		{
			onComplete();
			// Cleared after the call so a repeated Close does not run the callback twice.
			onComplete = null;
		}

        WebViewer.instance.DestroyWebView();
	}

	// __delegate____________________________ __delegate__ //
	public delegate void OnComplete();
}
