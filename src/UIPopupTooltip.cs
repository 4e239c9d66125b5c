using UnityEngine;

/// <summary>
/// A short explanation beside what was touched: the box stands at the given place with its arrow
/// on the given side and goes after the given time, or at a touch.
/// </summary>
public class UIPopupTooltip : UIPopupBase
{
	public enum ArrowType
	{
		Top,
		Bottom,
	}

	private static UIPopupTooltip _instance;

	public static UIPopupTooltip instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = ResourceManager.instance.LoadResource<UIPopupTooltip>("UIPopup/UIPopupTooltip");
			}
			return _instance;
		}
	}

	public UICustomButton btnCover;
	public GameObject objBox;
	public UILabel lblText;
	public GameObject objArrowTop;
	public GameObject objArrowBottom;

	protected override void OnDestroy()
	{
		base.OnDestroy();
		_instance = null;
	}

	protected override void Start()
	{
		base.Start();

		btnCover.SetDelegateOnClick(go => CloseTooltip());
	}

	public void Open(string text_p, ArrowType arrowType_p, Vector3 position_p, float showSec_p)
	{
		base.Open();

		lblText.text = text_p;
		objBox.transform.localPosition = position_p;
		objArrowTop.SetActive(arrowType_p == ArrowType.Top);
		objArrowBottom.SetActive(arrowType_p == ArrowType.Bottom);

		CancelInvoke("CloseTooltip");
		Invoke("CloseTooltip", showSec_p);
	}

	private void CloseTooltip()
	{
		CancelInvoke("CloseTooltip");
		Close();
	}
}
