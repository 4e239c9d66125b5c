/*
 * Singleton popup that lists theme-run history rows. Open hides the template row, sets the static
 * texts, then refreshes the history. RefreshHistory sorts GameData's history list in place by time
 * and starts a coroutine. The coroutine grows a pool of rows cloned from the template, fills them
 * or disables the extras, then repositions the grid. The pool and the isFirst flag persist across
 * opens.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIPopupThemaHistory : UIPopupBase
{
	
	private static UIPopupThemaHistory _instance;

	public UILabel lblTitle;
	public UILabel lblDesc;
	public GameObject objNoContents;
	public UILabel lblNoContents;
	public UILabel lblThemaRun;
	public UILabel lblMyRank;
	public UILabel lblBestScore;

	public UIScrollView uiScrollView;
	public UICustomGrid uiCustomGrid;
	public UIContentThemaHistory historySrc;

	/// <summary>
	/// Set false after the first completed fill, so the scroll view is reset only once.
	/// </summary>
	bool isFirst = true;
	/// <summary>
	/// Row pool reused across refreshes; it grows as needed and only shrinks when destroyed.
	/// </summary>
	List<UIContentThemaHistory> histories = new List<UIContentThemaHistory>();
	List<ThemaRunHistoryData> historyDatas;

	public static UIPopupThemaHistory instance
	{
		get
		{
			if( _instance == null )
			{
				_instance = ResourceManager.instance.LoadResource<UIPopupThemaHistory>("UIPopup/UIPopupThemaHistory" );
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

		uiScrollView = null;
		uiCustomGrid = null;
		historySrc = null;

		if (histories != null) {
			for (int i=0; i<histories.Count; i++) {
				histories[i] = null;
			}
			histories.Clear ();
		}
	}	

	public void Open()
	{
		base.Open();
		historySrc.gameObject.SetActive (false);
		RefreshTextDatas ();
		RefreshHistory ();
	}

	void RefreshTextDatas()
	{
		lblTitle.text = TextDataManager.instance.GetText("POPUP_THEMA_HISTORY_TITLE");
		lblDesc.text = TextDataManager.instance.GetText("POPUP_THEMA_HISTORY_DESC");
		lblNoContents.text = TextDataManager.instance.GetText("POPUP_THEMA_HISTORY_NO_CONTENTS");
		lblThemaRun.text = TextDataManager.instance.GetText("LABEL_THEMA_RUN");
		lblMyRank.text = TextDataManager.instance.GetText("POPUP_THEMA_HISTORY_MY_RANK");
		lblBestScore.text = TextDataManager.instance.GetText("POPUP_THEMA_HISTORY_BEST_SCORE");
	}

	public void RefreshHistory()
	{
		// Every pooled row is hidden first, so stale rows do not stay visible when there is no
		// data.
		for (int i=0; i<histories.Count; i++) {
			histories [i].Disable ();
		}
		
		historyDatas = GameData.themaRunHistoryDatas;
		
		if (historyDatas != null) {
			// The sort is ascending by time, so the oldest entry goes first. Because historyDatas
			// is the same list GameData holds, GameData's order changes too.
			historyDatas.Sort (delegate(ThemaRunHistoryData x, ThemaRunHistoryData y) {
				return x.time.CompareTo (y.time);
			});
		
			if (historyDatas.Count > 0) {
				objNoContents.SetActive (false);
		
				// Any running fill is stopped before a new one starts, so two coroutines never
				// fill the pool at once.
				this.StopCoroutine ("RefreshHistoryProcess");
				this.StartCoroutine ("RefreshHistoryProcess");
			} else {
				objNoContents.SetActive (true);
			}
		} else {
			objNoContents.SetActive (true);
		}
	}

	IEnumerator RefreshHistoryProcess()
	{
		int _historyCount = historyDatas.Count;

		// Clones are made only for the shortfall; for example, 5 entries and 3 pooled rows create
		// 2 clones.
		while (histories.Count < _historyCount) {
			UIContentThemaHistory candy = GameObject.Instantiate (historySrc) as UIContentThemaHistory;
			// Each clone is parented under the template's parent so the grid lays it out with the
			// others.
			candy.transform.parent = historySrc.transform.parent;
			candy.transform.localPosition = Vector3.zero;
			candy.transform.localScale = Vector3.one;
			candy.gameObject.name = "UIContentGuildHistory: " + histories.Count.ToString ();
			histories.Add (candy);
		}
		
		// Waits one frame after cloning before any row is filled.
		yield return null;

		for (int i=0; i<histories.Count; i++) {
			// Rows beyond the data count, left from a longer earlier list, are disabled.
			if (i < _historyCount) {
				histories [i].RefreshData (historyDatas[i], i);
			} else {
				histories [i].Disable ();
			}
		}

		// Waits another frame before the grid is repositioned.
		yield return null;
		ResetPosition ();
		isFirst = false;
	}

	void ResetPosition()
	{
		uiCustomGrid.Reposition ();
		
		// On later refreshes the grid is rearranged but the user's scroll position is kept.
		if (isFirst) {
			uiScrollView.ResetPosition ();
		}
	}
}
