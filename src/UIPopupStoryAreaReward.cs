/*
 * Singleton popup that shows one story region's stage progress and its reward slots.
 * Open(regionData) stores the region and its index. RefreshDataAfterReward reads that stored
 * state, so Open must run first. Both methods read reward data per slot index from GameData.
 */
using UnityEngine;

public class UIPopupStoryAreaReward : UIPopupBase
{
	
	private static UIPopupStoryAreaReward _instance;

	public UILabel lblTitle;
	public UILabel lblDesc;
	public UILabel lblMyProgressText;
	public UIStoryAreaProgress[] uiStoryAreaProgress;
	public UIStoryAreaReward[] uiStoryAreaReward;

	StoryRegionData regionData;
	/// <summary>
	/// Cached by Open and read again by RefreshDataAfterReward.
	/// </summary>
	int regionIndex;

	public static UIPopupStoryAreaReward instance
	{
		get
		{
			if( _instance == null )
			{
				_instance = ResourceManager.instance.LoadResource<UIPopupStoryAreaReward>("UIPopup/UIPopupStoryAreaReward" );
			}
			return _instance;
		}
	}
	
	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		_instance = null;

		lblTitle = null;
		lblDesc = null;
		lblMyProgressText = null;

		if (uiStoryAreaReward != null) {
			for (int i=0; i<uiStoryAreaReward.Length; i++) {
				uiStoryAreaReward[i] = null;
			}
		}
	}

	public void Open( StoryRegionData regionData_p )
	{
		Open();
		regionData = regionData_p;
		regionIndex = regionData.GetRegionIndex ();

		// The title key is built from the region value; a region of 3 would look up
		// "POPUP_STORY_AREA_REWARD_POPUP_TITLE_3".
		lblTitle.text = TextDataManager.instance.GetText(string.Format("POPUP_STORY_AREA_REWARD_POPUP_TITLE_{0}", regionData.GetRegion()));
		lblDesc.text = TextDataManager.instance.GetText("POPUP_STORY_AREA_REWARD_POPUP_DESC");
		lblMyProgressText.text = TextDataManager.instance.GetText("POPUP_STORY_AREA_REWARD_MY_PROGRESS");

		for (int i=0; i<uiStoryAreaProgress.Length; i++) {
			// Progress slot i shows stage i of the region, so the slot count sets how many stages
			// are shown.
			uiStoryAreaProgress[i].RefreshData(regionData.GetStoryStageData(i));
		}

		for( int i=0; i<uiStoryAreaReward.Length; i++ )
		{
			StoryRegionRewardData rewardData = GameData.GetStoryRegionRewardData(regionIndex, i);
			// A slot with no reward data is skipped and keeps whatever it showed before.
			if (rewardData != null) {
				uiStoryAreaReward[i].SetData(regionIndex, regionData.GetRegion(), rewardData);
			}
		}
	}
	
	/// <summary>
	/// This repeats the reward pass from Open with the stored region, so slots reflect reward state
	/// that has changed since opening.
	/// </summary>
	public void RefreshDataAfterReward()
	{
		for( int i=0; i<uiStoryAreaReward.Length; i++ )
		{
			StoryRegionRewardData rewardData = GameData.GetStoryRegionRewardData(regionIndex, i);
			if (rewardData != null) {
				uiStoryAreaReward[i].SetData(regionIndex, regionData.GetRegion(), rewardData);
			}
		}
	}
}
