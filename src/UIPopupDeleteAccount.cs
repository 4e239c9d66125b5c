using UnityEngine;

/// <summary>
/// The account deletion popup: what deleting the account means.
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

	protected override void OnDestroy()
	{
		base.OnDestroy();
		_instance = null;
	}

	public void Open()
	{
		base.Open();

		lblTitle.text = TextDataManager.instance.GetText("POPUP_DELETE_ACCOUNT_TITLE");
		lblDesc.text = TextDataManager.instance.GetText("POPUP_DELETE_ACCOUNT_DESC");
	}
}
