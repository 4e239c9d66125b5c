/*
 * Shows one quick-settings tab: an entity's face icon, an optional level label and on/off visuals,
 * and reports clicks together with the tab's type. RefreshTab works out the tab type from the
 * first letter of a code, then compares it with the selected type to pick the selected or
 * unselected layout. Start routes button clicks to OnClickTabButton, which forwards them to
 * whoever subscribed to onClickTab.
 */
using UnityEngine;

public class UIQuickSettingTab : UICustomButton
{
	public delegate void OnClickTab(GameObject gameObject_p, UIQuickSetting.TabType tabType_p);

	public GameObject goIcon;
	public UISprite sprIcon;
	public UILabel lblLevel;

	public GameObject goOn;
	public GameObject goOff;

	public OnClickTab onClickTab;

	/// <summary>
	/// Only RefreshTab sets this, from the code's first letter, so an empty code or an unknown
	/// letter keeps the previous value and a reused tab can report a stale type.
	/// </summary>
	private UIQuickSetting.TabType tabType;

	protected override void OnDestroy()
	{
		base.OnDestroy();

		goIcon = null;
		sprIcon = null;
		lblLevel = null;

		goOn = null;
		goOff = null;

		onClickTab = null;
	}

	private void Start()
	{
		SetDelegateOnClick(OnClickTabButton);
		
		MuteButtonSound();
	}

	void	OnClickTabButton(GameObject go)
	{
		// The callback receives this tab's root object and its stored type, not the object passed
		// in as go.
		if (onClickTab != null)
			onClickTab(this.gameObject, tabType);
	}

	public void RefreshTab(string code_p, UIQuickSetting.TabType tabType_p, bool isShowLevel_p)
	{
		this.gameObject.SetActive(true);

		if (string.IsNullOrEmpty(code_p) == false)
		{
			sprIcon.atlas = UIUtil.GetFaceIconAtlas(code_p);
			sprIcon.spriteName = UIUtil.GetFaceIconSpriteName(code_p);

			// For example, a code starting with 'K' maps to Capsule, and any other letter leaves
			// tabType unchanged.
			switch (code_p[0])
			{
			case 'C': tabType = UIQuickSetting.TabType.Character; break;
			case 'R': tabType = UIQuickSetting.TabType.Ride; break;
			case 'P': tabType = UIQuickSetting.TabType.Pet; break;
			case 'K': tabType = UIQuickSetting.TabType.Capsule; break;
			default: break;
			}
		}

		// A selected tab moves its icon to (29, 5) at full size; an unselected tab centres the
		// icon at 0.8 scale.
		if (tabType == tabType_p)
		{
			goOn.SetActive(true);
			goOff.SetActive(false);

			goIcon.transform.localPosition = new Vector3(29f, 5f, 0f);
			goIcon.transform.localScale = Vector3.one;

			if (lblLevel != null)
			{
				lblLevel.transform.localPosition = new Vector3(30f, -28f, 0f);
				lblLevel.color = Util.HexToColor("c0e2ff");
			}
		}
		else
		{
			goOn.SetActive(false);
			goOff.SetActive(true);

			goIcon.transform.localPosition = Vector3.zero;
			goIcon.transform.localScale = Vector3.one * 0.8f;

			if (lblLevel != null)
			{
				lblLevel.transform.localPosition = new Vector3(0f, -28f, 0f);
				lblLevel.color = Util.HexToColor("B4BACCFF");
			}
		}

		if (lblLevel != null)
		{
			var	od = GameData.GetObjectData(code_p);
			// When no object data exists for the code, the label keeps whatever text it had
			// before.
			if (od != null)
			{
				if (isShowLevel_p == true && od.level > 0)
					lblLevel.text = string.Format("Lv.{0}", od.level);
				else
					lblLevel.text = string.Empty;
			}
		}
	}

	public void Disable()
	{
		this.gameObject.SetActive(false);
	}
}
