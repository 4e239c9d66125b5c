// Stand-in for the in-game web view plugin (WebViewer): it records the addresses it is asked to
// show and opens nothing. The page history is the list of addresses opened since the view was
// made, so going back steps through it and reports whether more history is left.
using System.Collections.Generic;

public class WebViewer
{
    public delegate void OnRefresh(bool canGoBack);

    static WebViewer _instance;
    public static WebViewer instance { get { return _instance ?? (_instance = new WebViewer()); } }

    /// <summary>Stand-in only: every address given to OpenURL, in order.</summary>
    public readonly List<string> openedUrls = new List<string>();
    readonly List<string> history = new List<string>();
    OnRefresh onRefresh;

    /// <summary>Stand-in only: the page the view shows, or null when no view is open.</summary>
    public string currentUrl { get { return history.Count > 0 ? history[history.Count - 1] : null; } }

    public void OpenURL(string url, float widthRate = 0f, float heightRate = 0f, float x = 0f, float y = 0f, OnRefresh onRefresh = null)
    {
        openedUrls.Add(url);
        history.Add(url);
        this.onRefresh = onRefresh;
        if (onRefresh != null) onRefresh(history.Count > 1);
    }

    public void GoBack()
    {
        if (history.Count > 1) history.RemoveAt(history.Count - 1);
        if (onRefresh != null) onRefresh(history.Count > 1);
    }

    public void DestroyWebView()
    {
        history.Clear();
        onRefresh = null;
    }
}
