using UnityEngine;

/// <summary>
/// The story screen: the regions the account has reached, the selected region's current stage
/// with its play setting (the player's icon shows its character) and its start, and the region's
/// reward popup.
/// </summary>
public class UIStoryPanel : UIPanelBase
{
	public UIStoryRegion[] uiStoryRegions;
	public UIEffect uiEffectSelectRegion;
	public UILabel lblStageTitle;
	public UISprite sprPlayerIcon;
	public UICustomButton btnAreaReward;
	public UIStorySetting uiStorySetting;
	public UICustomButton btnPlay;

	private int selectedRegion;
	private StoryData selectedStoryData;

	protected override void Start()
	{
		base.Start();
		btnAreaReward.SetDelegateOnClick(OnClickAreaReward);
		btnPlay.SetDelegateOnClick(OnClickPlay);
	}

	/// <summary>
	/// Opens on the region of stageID_p and that stage, or on the last region reached when it is empty.
	/// </summary>
	public void Open(string stageID_p)
	{
		Open();
		int count = GameData.storyRegionDatas.Count;
		for (int i = 0; i < uiStoryRegions.Length; i++) {
			if (i < count) {
				uiStoryRegions[i].RefreshData(i, SelectRegion);
			} else {
				uiStoryRegions[i].gameObject.SetActive(false);
			}
		}

		if (string.IsNullOrEmpty(stageID_p)) {
			SelectRegion(count - 1);
		} else {
			SelectRegion(Mathf.Clamp(stageID_p[0] - 'A', 0, count - 1));
			SelectStage(stageID_p);
		}
	}

	void SelectRegion(int index_p)
	{
		selectedRegion = index_p;
		for (int i = 0; i < GameData.storyRegionDatas.Count && i < uiStoryRegions.Length; i++) {
			uiStoryRegions[i].RefreshSelect(i == index_p);
			uiStoryRegions[i].RefreshDepth();
		}
		uiStoryRegions[index_p].StartSelectRegionEffect(uiEffectSelectRegion);
		SelectStage(GetCurrentStageId(GameData.storyRegionDatas[index_p]));
	}

	/// <summary>
	/// The region's first stage not cleared yet, or its last one.
	/// </summary>
	string GetCurrentStageId(StoryRegionData regionData_p)
	{
		StoryStageData stage, last = null;
		for (int i = 0; (stage = regionData_p.GetStoryStageData(i)) != null; i++) {
			if (stage.isClear == false) {
				return stage.stageId;
			}
			last = stage;
		}
		return last != null ? last.stageId : string.Empty;
	}

	void SelectStage(string stageID_p)
	{
		StoryData storyData = ResourceManager.instance.GetStoryData(stageID_p);
		selectedStoryData = storyData;
		lblStageTitle.text = storyData != null ? string.Format("{0} {1}", storyData.simpleStageTitle, storyData.stageTitle) : string.Empty;
		uiStorySetting.Init(stageID_p);
	}

	public void RefreshPlayerIconSprite(string code_p)
	{
		sprPlayerIcon.gameObject.SetActive(string.IsNullOrEmpty(code_p) == false);
		if (string.IsNullOrEmpty(code_p) == false) {
			sprPlayerIcon.atlas = UIUtil.GetFaceIconAtlas(code_p);
			sprPlayerIcon.spriteName = UIUtil.GetFaceIconSpriteName(code_p);
		}
	}

	void OnClickPlay(GameObject go)
	{
		if (selectedStoryData != null) {
			GamePlay.StartStoryGame(selectedStoryData, uiStorySetting.GetPlaySetting());
		}
	}

	void OnClickAreaReward(GameObject go)
	{
		UIPopupStoryAreaReward.instance.Open(GameData.storyRegionDatas[selectedRegion]);
	}
}
