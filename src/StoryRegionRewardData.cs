/// <summary>
/// A region reward tier: LOCK until the region's progress reaches it, OPEN to receive, DONE after.
/// </summary>
public class StoryRegionRewardData
{
	string _rank;
	string _reward;
	string _state;

	public StoryRegionRewardData(P_StoryRegionReward data_p)
	{
		_rank = data_p.rank;
		_reward = data_p.reward;
		_state = data_p.state;
	}

	public string rank { get { return _rank; } }
	public string reward { get { return _reward; } }
	public bool isReceptible { get { return _state == "OPEN"; } }
	public bool isReceived { get { return _state == "DONE"; } }
}
