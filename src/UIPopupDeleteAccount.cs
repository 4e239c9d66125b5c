using UnityEngine;

/// <summary>
/// The account deletion popup: what deleting the account means, and its confirm button.
/// </summary>
public class UIPopupDeleteAccount : UIPopupBase
{
	private static UIPopupDeleteAccount _instance;

	public static UIPopupDeleteAccount instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = ResourceManager.instance.LoadResource<UIPopupDeleteAccount>("UIPopup/UIPopupDeleteAccount");
			}
			return _instance;
		}
	}

	public UILabel lblTitle;
	public UILabel lblDesc;
	public UICustomButton btnConfirm;

	protected override void OnDestroy()
	{
		base.OnDestroy();
		_instance = null;
	}

	protected override void Start()
	{
		base.Start();

		btnConfirm.SetDelegateOnClick(go => WebServer.instance.SendDeleteAccount(OnCompleteDeleteAccount));
	}

	/// <summary>
	/// The server has reset the account: the player is signed out and the game goes back to the
	/// title, as the Kakao sign-out does.
	/// </summary>
	private void OnCompleteDeleteAccount()
	{
		Close();
		SystemPopupManager.instance.ShowLoading();
		KakaoManager.instance.Logout(UIPopupOption.instance.OnCompleteKakaoLogout);
	}

	public void Open()
	{
		base.Open();

		lblTitle.text = TextDataManager.instance.GetText("POPUP_DELETE_ACCOUNT_TITLE");
		lblDesc.text = TextDataManager.instance.GetText("POPUP_DELETE_ACCOUNT_DESC");
	}
}
