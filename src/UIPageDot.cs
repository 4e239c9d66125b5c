using UnityEngine;

/// <summary>
/// One dot of a page indicator: lit when its page is the current one.
/// </summary>
public class UIPageDot : MonoBehaviour {

	public		GameObject				objOn;
	public		GameObject				objOff;

	private		int						pageIndex;

	void						OnDestroy					()								{
		objOn								= null;
		objOff								= null;
	}

	public		void			Init						(int pageIndex_p)				{
		gameObject.SetActive				(true);
		pageIndex							= pageIndex_p;
	}

	public		void			Refresh						(int currentPage_p)				{
		objOn.SetActive						(pageIndex == currentPage_p);
		objOff.SetActive					(pageIndex != currentPage_p);
	}

	public		void			Disable						()								{
		gameObject.SetActive				(false);
	}
}
