/*
 * A popup, loaded on demand, that lists the entries of GameData.guildBattleHistory. Open does
 * nothing while that list is null. Otherwise it hides the template row, sets the texts and
 * refreshes. A refresh disables every pooled row, then either shows the no-contents object or
 * starts a coroutine. The coroutine clones rows as needed, fills them by index and repositions the
 * grid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIPopupGuildHistory : UIPopupBase
{
    private static UIPopupGuildHistory _instance;

    public UILabel lblTitle;
    public UILabel lblDesc;
    public GameObject objNoContents;
    public UILabel lblNoContents;

    public UIScrollView uiScrollView;
    public UICustomGrid uiCustomGrid;
    public UIContentGuildHistory historySrc;
    /// <summary>
    /// Pool of rows cloned from historySrc and reused across refreshes; it grows to the largest
    /// history size seen and never shrinks.
    /// </summary>
    List<UIContentGuildHistory> histories = new List<UIContentGuildHistory>();
    /// <summary>
    /// Stays true until the first refresh coroutine finishes; only that first pass resets the
    /// scroll view.
    /// </summary>
    bool isFirst = true;

    public static UIPopupGuildHistory instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = ResourceManager.instance.LoadResource<UIPopupGuildHistory>("UIPopup/UIPopupGuildHistory");
            }
            return _instance;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        _instance = null;

        lblTitle = null;
        lblDesc = null;
        uiScrollView = null;
        uiCustomGrid = null;
        historySrc = null;
        if (histories != null)
        {
            for (int i = 0; i < histories.Count; ++i)
            {
                histories[i] = null;
            }
            histories.Clear();
        }
    }

    public void Open()
    {
        if (GameData.guildBattleHistory == null)
        {
            return;
        }
        base.Open();
        // The template lives under the same parent as the clones, so it is hidden here to keep it
        // out of the list.
        historySrc.gameObject.SetActive(false);
        RefreshTextDatas();
        RefreshHistory();
    }

    void RefreshTextDatas()
    {
        lblTitle.text = TextDataManager.instance.GetText("POPUP_GUILD_HISTORY_TITLE");
        lblDesc.text = TextDataManager.instance.GetText("POPUP_GUILD_HISTORY_DESC");
        lblNoContents.text = TextDataManager.instance.GetText("POPUP_GUILD_HISTORY_NO_CONTENTS");
    }

    /// <summary>
    /// The coroutine is stopped by name before being restarted, so a new refresh replaces one still
    /// running.
    /// </summary>
    public void RefreshHistory()
    {
        for (int i = 0; i < histories.Count; ++i)
        {
            histories[i].Disable();
        }

        if(GameData.guildBattleHistory.Count>0)
        {
            objNoContents.SetActive(false);
            StopCoroutine("RefreshHistoryProcess");
            StartCoroutine("RefreshHistoryProcess");
        }
        else
        {
            objNoContents.SetActive(true);
        }
    }

    IEnumerator RefreshHistoryProcess()
    {
        int _historyCount = GameData.guildBattleHistory.Count;
        // For example, with 3 pooled rows and 5 entries, two rows are cloned, named
        // "UIContentGuildHistory: 3" and "UIContentGuildHistory: 4".
        while (histories.Count < _historyCount)
        {
            UIContentGuildHistory _ins = Instantiate(historySrc);
            _ins.transform.parent = historySrc.transform.parent;
            _ins.transform.localPosition = Vector3.zero;
            _ins.transform.localScale = Vector3.one;
            _ins.gameObject.name = "UIContentGuildHistory: " + histories.Count;
            histories.Add(_ins);
        }

        yield return null;

        // Row i shows history entry i along with its index; pooled rows beyond the current count
        // stay disabled.
        for (int i = 0; i < histories.Count; ++i)
        {
            if (i < _historyCount)
            {
                histories[i].RefreshData(GameData.guildBattleHistory[i],i);
            }
            else
            {
                histories[i].Disable();
            }
        }

        yield return null;
        ResetPosition();
        isFirst = false;
    }

    /// <summary>
    /// The grid is repositioned on every refresh, but the scroll view only on the first one, so
    /// later refreshes keep the user's scroll position.
    /// </summary>
    void ResetPosition()
    {
        uiCustomGrid.Reposition();
        if (isFirst)
        {
            uiScrollView.ResetPosition();
        }
    }
}
