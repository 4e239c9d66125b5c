using System.Collections.Generic;

/// <summary>
/// The player's records in one story region. Regions are lettered from A by index, as stage ids
/// begin with their region's letter (C12 is stage 12 of the third region).
/// </summary>
public class StoryRegionData
{
	int _regionIndex;
	List<StoryStageData> _stageDatas;

	public StoryRegionData(int regionIndex_p, List<P_StoryNormal> stages_p)
	{
		_regionIndex = regionIndex_p;
		_stageDatas = new List<StoryStageData>();
		if (stages_p != null) {
			foreach (P_StoryNormal stage in stages_p) {
				_stageDatas.Add(new StoryStageData(stage));
			}
		}
	}

	public int GetRegionIndex()
	{
		return _regionIndex;
	}

	public string GetRegion()
	{
		return ((char)('A' + _regionIndex)).ToString();
	}

	/// <summary>
	/// Null past the region's last stage.
	/// </summary>
	public StoryStageData GetStoryStageData(int index_p)
	{
		return index_p >= 0 && index_p < _stageDatas.Count ? _stageDatas[index_p] : null;
	}
}
