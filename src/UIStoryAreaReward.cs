using UnityEngine;

/// <summary>
/// One reward tier of a region ("TYPE:n"): locked, to receive (the button sends it) or received.
/// </summary>
public class UIStoryAreaReward : MonoBehaviour
{
	public UILabel lblRank;
	public UISprite sprReward;
	public UILabel lblReward;
	public UICustomButton btnReceive;
	public GameObject objReceived;

	private int regionIndex;
	private string region;
	private string rank;

	void Start()
	{
		btnReceive.SetDelegateOnClick(OnClickReceive);
	}

	public void SetData(int regionIndex_p, string region_p, StoryRegionRewardData rewardData_p)
	{
		regionIndex = regionIndex_p;
		region = region_p;
		rank = rewardData_p.rank;

		string[] reward = rewardData_p.reward.Split(':');
		lblRank.text = rank;
		sprReward.spriteName = GameData.GetObjectData(reward[0]) != null ? UIUtil.GetFaceIconSpriteName(UIUtil.GetCardPreviewID(reward[0])) : UIUtil.GetCurrencyIconSpriteName(reward[0]);
		lblReward.text = "x" + reward[1];
		btnReceive.isEnabled = rewardData_p.isReceptible;
		objReceived.SetActive(rewardData_p.isReceived);
	}

	void OnClickReceive(GameObject go)
	{
		WebServer.instance.SendReceiveRegionReward(regionIndex, region, rank, OnReceiveReward);
	}

	void OnReceiveReward()
	{
		UIPopupStoryAreaReward.instance.RefreshDataAfterReward();
		Lobby.instance.RefreshMenuDatas();
	}
}
