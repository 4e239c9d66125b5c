using UnityEngine;

/// <summary>
/// The coupon popup: a field to type a coupon code in and a button that sends it; the server gives
/// the coupon's reward or refuses the code.
/// </summary>
public class UIPopupCoupon : UIPopupBase
{
	private static UIPopupCoupon _instance;

	public static UIPopupCoupon instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = ResourceManager.instance.LoadResource<UIPopupCoupon>("UIPopup/UIPopupCoupon");
			}
			return _instance;
		}
	}

	public UILabel lblTitle;
	public UIInput inputCoupon;
	public UICustomButton btnConfirm;

	protected override void OnDestroy()
	{
		base.OnDestroy();
		_instance = null;
	}

	protected override void Start()
	{
		base.Start();

		btnConfirm.SetDelegateOnClick(go => WebServer.instance.SendCouponReward(inputCoupon.value, OnCompleteCoupon));
	}

	/// <summary>
	/// The reward came: the currencies show it.
	/// </summary>
	private void OnCompleteCoupon()
	{
		Close();
		Lobby.instance.RefreshMenuDatas();
		if (GameData.isChangedCurrency)
		{
			UIGlobalCurrency.instance.OpenWithCenterNotice();
		}
	}

	public void Open()
	{
		base.Open();

		lblTitle.text = TextDataManager.instance.GetText("POPUP_OPTION_BUTTON_COUPON");
		inputCoupon.value = string.Empty;
	}
}
