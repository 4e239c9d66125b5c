using UnityEngine;

/// <summary>
/// The coupon popup: a field to type a coupon code in.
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

	protected override void OnDestroy()
	{
		base.OnDestroy();
		_instance = null;
	}

	public void Open()
	{
		base.Open();

		lblTitle.text = TextDataManager.instance.GetText("POPUP_OPTION_BUTTON_COUPON");
		inputCoupon.value = string.Empty;
	}
}
