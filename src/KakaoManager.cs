using UnityEngine;
using KakaoGame.SDK;
using KakaoGame.SDK.Kakao;

/// <summary>
/// Sign-in through the Kakao Game SDK: a guest session, its link to a Kakao account, sign-out,
/// the Google sign-in and Kakao game messages. Every callback gets the SDK's result.
/// </summary>
public class KakaoManager : MonoBehaviour
{
	public delegate void OnKakaoResult(KakaoResult result_p, string msg_p, string description_p);

	public const string MESSAGE_TEMPLATE_GIFT = "GIFT";

	private static KakaoManager _instance;

	public static KakaoManager instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("KakaoManager");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<KakaoManager>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// The signed-in player; null while signed out.
	/// </summary>
	public KakaoUser player
	{
		get { return KGSession.player; }
	}

	/// <summary>
	/// Signs in the kept session, or as a new guest.
	/// </summary>
	public void Login(OnKakaoResult onResult_p)
	{
		Callback(onResult_p, KGSession.Login());
	}

	public bool IsGuest()
	{
		return KGSession.isGuest;
	}

	public bool IsGoogleLoggedIn()
	{
		return KGSession.isGoogleLoggedIn;
	}

	public void SwitchGuestToKakao(OnKakaoResult onResult_p)
	{
		Callback(onResult_p, KGSession.ConnectKakao());
	}

	public void Logout(OnKakaoResult onResult_p)
	{
		Callback(onResult_p, KGSession.Logout());
	}

	public void LoginGoogle(OnKakaoResult onResult_p)
	{
		Callback(onResult_p, KGSession.LoginGoogle());
	}

	public void LogoutGoogle(OnKakaoResult onResult_p)
	{
		Callback(onResult_p, KGSession.LogoutGoogle());
	}

	public void ShowAllowMessageSettingView(OnKakaoResult onResult_p)
	{
		Callback(onResult_p, KGSession.ShowAllowMessageSettingView());
	}

	/// <summary>
	/// The gift notice to a friend over Kakao, after the game server took the gift.
	/// </summary>
	public void SendGameMessage(string receiverId_p, OnKakaoResult onResult_p)
	{
		Callback(onResult_p, KGSession.SendGameMessage(receiverId_p, MESSAGE_TEMPLATE_GIFT));
	}

	public string GetErrorText(KakaoResult result_p)
	{
		return TextDataManager.instance.GetSystemText("TEXT_KAKAO_FAILED", (int)result_p);
	}

	private void Callback(OnKakaoResult onResult_p, KakaoResult result_p)
	{
		if (onResult_p != null)
		{
			onResult_p(result_p, result_p.ToString(), string.Empty);
		}
	}
}
