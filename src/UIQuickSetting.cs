/*
 * Init stores the play setting, selects the character tab, hooks every tab and costume button, and
 * draws once. RefreshTabs pairs tab i with the i-th code from GetCodes, so the tabs must follow
 * TabType order. It disables tabs with no code and, for Costume settings, fills the buttons with
 * the open costumes of the current tab's object. A costume click writes the id into the current
 * tab's slot through RefreshLocalSetting, which subclasses may override, and then redraws.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A quick play setting: one tab a kind (character, ride, pet, capsule, in TabType order) shows the
/// code set for it; the open tab lists the open costumes of its object, and clicking one sets it.
/// </summary>
public class UIQuickSetting : MonoBehaviour
{
	public enum SettingType
	{
		Costume,
	}

	public enum TabType
	{
		Character,
		Ride,
		Pet,
		Capsule,
	}

	public UIQuickSettingTab[] tabs;
	public UICustomButton[] btnCostumes;
	public UISprite[] sprCostumes;

	protected TabType currentTab;
	private PlaySetting playSetting;
	private SettingType settingType;
	private bool isShowLevel;
	private List<string> costumes = new List<string>();

	public void Init(PlaySetting playSetting_p, SettingType settingType_p, bool isShowLevel_p)
	{
		playSetting = playSetting_p;
		settingType = settingType_p;
		isShowLevel = isShowLevel_p;
		currentTab = TabType.Character;

		for (int i = 0; i < tabs.Length; i++) {
			tabs[i].onClickTab = OnClickTab;
		}
		for (int i = 0; i < btnCostumes.Length; i++) {
			btnCostumes[i].SetDelegateOnClick(OnClickCostume);
		}
		RefreshTabs();
	}

	public PlaySetting GetPlaySetting()
	{
		return playSetting;
	}

	string[] GetCodes()
	{
		return new string[] { playSetting.character, playSetting.ride, playSetting.pet, playSetting.capsule };
	}

	protected virtual void RefreshTabs()
	{
		string[] codes = GetCodes();
		for (int i = 0; i < tabs.Length; i++) {
			if (i < codes.Length && string.IsNullOrEmpty(codes[i]) == false) {
				tabs[i].RefreshTab(codes[i], currentTab, isShowLevel);
			} else {
				tabs[i].Disable();
			}
		}

		// currentTab indexes the four codes directly, e.g. Pet reads codes[2].
		string code = codes[(int)currentTab];
		ObjectBaseData data = GameData.GetObjectData(code);
		costumes = data != null && settingType == SettingType.Costume ? data.GetSortedCostumeDatas().FindAll(x => x.isOpen).ConvertAll(x => x.id) : new List<string>();
		for (int i = 0; i < btnCostumes.Length; i++) {
			btnCostumes[i].gameObject.SetActive(i < costumes.Count);
			if (i < costumes.Count) {
				sprCostumes[i].spriteName = UIUtil.GetFaceIconSpriteName(costumes[i]);
				// A costume whose id equals the tab's current code gets a disabled button, so the
				// code already set cannot be picked again.
				btnCostumes[i].isEnabled = costumes[i] != code;
			}
		}
	}

	protected virtual void RefreshLocalSetting(string id_p)
	{
		switch (currentTab) {
		case TabType.Character: playSetting.character = id_p; break;
		case TabType.Ride: playSetting.ride = id_p; break;
		case TabType.Pet: playSetting.pet = id_p; break;
		case TabType.Capsule: playSetting.capsule = id_p; break;
		}
	}

	void OnClickTab(GameObject go, TabType tabType_p)
	{
		currentTab = tabType_p;
		RefreshTabs();
	}

	void OnClickCostume(GameObject go)
	{
		// The clicked button's index in btnCostumes picks the id from costumes; this works because
		// RefreshTabs fills both in the same order.
		RefreshLocalSetting(costumes[System.Array.FindIndex(btnCostumes, x => x.gameObject == go)]);
		RefreshTabs();
	}
}
