// Stand-in for the NGUI interface kit's controls: UIProgressBar and UISlider (value kept in
// 0..1, onChange fired), UIInput (value mirrored on its label, onChange fired), UIScrollView and
// UIGrid (which lays its children out in cells).
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    public static UIProgressBar current;

    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] protected UIWidget mFG;
    [SerializeField] protected float mValue = 1f;

    public UIWidget foregroundWidget
    {
        // The getter creates a Foreground child with a UISprite when none is set, unlike NGUI,
        // whose getter just returns the assigned widget, null included.
        get
        {
            if (mFG == null)
            {
                GameObject go = new GameObject("Foreground");
                go.transform.SetParent(transform, false);
                mFG = go.AddComponent<UISprite>();
            }
            return mFG;
        }
        set { mFG = value; }
    }

    public float value
    {
        get { return mValue; }
        // Setting the value here only stores it and fires onChange; NGUI's progress bar also
        // resizes or refills the foreground widget to match.
        set
        {
            float v = Mathf.Clamp01(value);
            if (mValue == v) return;
            mValue = v;
            if (current != null) return;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = null; }
        }
    }

    public override string Describe() { return "progress " + mValue.ToString("0.00", CultureInfo.InvariantCulture); }
}

public class UISlider : UIProgressBar
{
    public override string Describe() { return "slider " + mValue.ToString("0.00", CultureInfo.InvariantCulture); }
}

public class UIInput : MonoBehaviour
{
    public static UIInput current;

    public List<EventDelegate> onChange = new List<EventDelegate>();
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    [SerializeField] UILabel mLabel;
    [SerializeField] string mValue = "";

    public UILabel label
    {
        get
        {
            if (mLabel == null)
            {
                mLabel = GetComponentInChildren<UILabel>(true);
                if (mLabel == null) mLabel = gameObject.AddComponent<UILabel>();
            }
            return mLabel;
        }
        set { mLabel = value; }
    }

    public string value
    {
        get { return mValue; }
        set
        {
            string v = value ?? "";
            if (mValue == v) return;
            mValue = v;
            label.text = v;
            if (current != null) return;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = null; }
        }
    }

    /// <summary>It has the focus: the object touched last (UICamera.selectedObject).</summary>
    public bool isSelected { get { return UICamera.selectedObject == gameObject; } }

    void Update()
    {
        if (isSelected && Input.GetKeyDown(KeyCode.Return)) Submit();
    }

    /// <summary>Return in the focused field: onSubmit runs with current set to this field.</summary>
    public void Submit()
    {
        if (current != null) return;
        current = this;
        try { EventDelegate.Execute(onSubmit); }
        finally { current = null; }
    }

    public override string Describe() { return "input \"" + mValue + "\""; }
}

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
    /// <summary>
    /// ResetPosition does nothing in this stub, unlike NGUI, which moves the content back to the
    /// scroll view's starting corner.
    /// </summary>
    public void ResetPosition() { }
}

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }
    public enum Sorting { None, Alphabetic }

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;

    public void Reposition()
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (t.gameObject.activeSelf) list.Add(t);
        }
        if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        int x = 0, y = 0;
        foreach (Transform t in list)
        {
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, 0f - cellHeight * y, z)
                : new Vector3(cellWidth * y, 0f - cellHeight * x, z);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
    }
}
