// Stand-in for the NGUI interface kit's tweens (UITweener, TweenPosition, TweenScale, TweenFill)
// and TypewriterEffect, with the project's additions to the latter (the text to type and the
// time to type it in). They move on with the engine's frame loop (Update) and run their
// onFinished delegates when done.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }

    public static UITweener current;

    public Style style = Style.Once;
    public bool ignoreTimeScale = true;
    public float delay;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    bool mStarted;
    float mStartTime;
    float mFactor;
    float mDirection = 1f;

    public float tweenFactor { get { return mFactor; } set { mFactor = Mathf.Clamp01(value); } }

    void Update()
    {
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        float time = ignoreTimeScale ? Time.unscaledTime : Time.time;
        if (!mStarted)
        {
            mStarted = true;
            mStartTime = time + delay;
        }
        if (time < mStartTime) return;
        // Progress here is always linear, unlike NGUI's tweener, which also shapes the factor with
        // its easing method and animation curve before sampling.
        mFactor += mDirection * (duration > 0f ? delta / duration : 1f);
        if (style == Style.Loop)
        {
            if (mFactor > 1f || mFactor < 0f) mFactor -= Mathf.Floor(mFactor);
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f)
            {
                mFactor = 2f - mFactor;
                mDirection = -mDirection;
            }
            else if (mFactor < 0f)
            {
                mFactor = -mFactor;
                mDirection = -mDirection;
            }
        }
        bool done = duration <= 0f || (mDirection > 0f ? mFactor >= 1f - 1e-5f : mFactor <= 1e-5f);
        if (style == Style.Once && done)
        {
            mFactor = Mathf.Clamp01(mFactor);
            OnUpdate(mFactor, true);
            enabled = false;
            UITweener before = current;
            current = this;
            try { EventDelegate.Execute(onFinished); }
            finally { current = before; }
        }
        else OnUpdate(Mathf.Clamp01(mFactor), false);
    }

    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }

    public void Play(bool forward)
    {
        mDirection = forward ? 1f : -1f;
        enabled = true;
    }

    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mDirection < 0f ? 1f : 0f;
        OnUpdate(mFactor, false);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.mStarted = false;
        comp.duration = duration;
        comp.mFactor = 0f;
        comp.mDirection = 1f;
        comp.style = Style.Once;
        comp.enabled = true;
        return comp;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor, bool isFinished) { transform.localPosition = from * (1f - factor) + to * factor; }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition comp = Begin<TweenPosition>(go, duration);
        comp.from = go.transform.localPosition;
        comp.to = pos;
        return comp;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor, bool isFinished) { transform.localScale = from * (1f - factor) + to * factor; }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale comp = Begin<TweenScale>(go, duration);
        comp.from = go.transform.localScale;
        comp.to = scale;
        return comp;
    }
}

public class TweenFill : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        UIBasicSprite sprite = GetComponent<UIBasicSprite>();
        if (sprite != null) sprite.fillAmount = Mathf.Lerp(from, to, factor);
    }
}

[RequireComponent(typeof(UILabel))]
public class TypewriterEffect : MonoBehaviour
{
    public static TypewriterEffect current;

    public int charsPerSecond = 20;
    public float time;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    UILabel mLabel;
    string mFullText = "";
    int mOffset;
    float mNextChar;
    bool mReset = true;
    bool mActive;

    UILabel label
    {
        get
        {
            if (mLabel == null) mLabel = GetComponent<UILabel>();
            if (mLabel == null) mLabel = gameObject.AddComponent<UILabel>();
            return mLabel;
        }
    }

    public string text { get { return label.text; } set { label.text = value; } }

    public void ResetToBeginning()
    {
        if (mActive && !mReset) label.text = mFullText;
        mReset = true;
        mActive = true;
    }

    void OnEnable() { ResetToBeginning(); }

    void Update()
    {
        if (!mActive) return;
        if (mReset)
        {
            mReset = false;
            mOffset = 0;
            mFullText = label.text;
            mNextChar = Time.time;
        }
        float step = time > 0f && mFullText.Length > 0 ? time / mFullText.Length : 1f / Mathf.Max(1, charsPerSecond);
        while (mOffset < mFullText.Length && mNextChar <= Time.time + 1e-4f)
        {
            // Each step reveals one character, markup included, unlike NGUI's typewriter, which
            // steps over colour and other symbol codes as a unit.
            mOffset++;
            mNextChar += step;
        }
        label.text = mFullText.Substring(0, mOffset);
        if (mOffset < mFullText.Length) return;
        mActive = false;
        current = this;
        try { EventDelegate.Execute(onFinished); }
        finally { current = null; }
    }
}
