using UnityEngine;

/// <summary>
/// One stage of a region in the area reward popup: its grade once cleared; hidden past the stages reached.
/// </summary>
public class UIStoryAreaProgress : MonoBehaviour
{
	public UILabel lblGrade;
	public GameObject objClear;

	public void RefreshData(StoryStageData stageData_p)
	{
		gameObject.SetActive(stageData_p != null);
		if (stageData_p != null) {
			lblGrade.text = stageData_p.grade;
			objClear.SetActive(stageData_p.isClear);
		}
	}
}
