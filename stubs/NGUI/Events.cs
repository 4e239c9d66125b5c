// Stand-in for the NGUI interface kit's event side: EventDelegate (a callback or a target and
// method name, run by lists), UIEventListener, UIButton, UICamera (which delivers a touch as
// OnPress/OnClick messages to the touched object) and the NGUITools helpers.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName;
    public bool oneShot;
    [NonSerialized] Callback mCachedCallback;

    public EventDelegate() { }
    public EventDelegate(Callback call) { Set(call); }
    public EventDelegate(MonoBehaviour target, string methodName) { mTarget = target; mMethodName = methodName; }

    void Set(Callback call)
    {
        mCachedCallback = call;
        mTarget = call != null ? call.Target as MonoBehaviour : null;
        mMethodName = call != null ? call.Method.Name : null;
    }

    bool Matches(Callback call)
    {
        if (call == null) return false;
        if (mCachedCallback != null) return mCachedCallback == call;
        return mTarget != null && ReferenceEquals(call.Target, mTarget) && call.Method.Name == mMethodName;
    }

    public bool Execute()
    {
        if (mCachedCallback != null)
        {
            mCachedCallback();
            return true;
        }
        if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
        MethodInfo m = null;
        for (Type t = mTarget.GetType(); t != null && m == null; t = t.BaseType)
            m = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly), x => x.Name == mMethodName);
        if (m == null) return false;
        // A method's parameters that the event does not set get null (zero), as NGUI passes them.
        try { m.Invoke(mTarget, new object[m.GetParameters().Length]); }
        catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        return true;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; )
        {
            EventDelegate d = list[i];
            if (d == null) { list.RemoveAt(i); continue; }
            d.Execute();
            if (i >= list.Count) break;
            if (list[i] != d) continue;
            if (d.oneShot) list.RemoveAt(i);
            else i++;
        }
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }
    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        if (list == null) return null;
        foreach (EventDelegate d in list)
            if (d != null && d.Matches(callback)) return d;
        EventDelegate ed = new EventDelegate(callback) { oneShot = oneShot };
        list.Add(ed);
        return ed;
    }

    public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev.oneShot); }
    public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
    {
        if (list == null || list.Contains(ev)) return;
        ev.oneShot = oneShot;
        list.Add(ev);
    }

    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        list.Clear();
        return Add(list, callback);
    }

    public static void Set(List<EventDelegate> list, EventDelegate ev)
    {
        if (list == null) return;
        list.Clear();
        list.Add(ev);
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return false;
        return list.RemoveAll(d => d != null && d.Matches(callback)) > 0;
    }

    public static bool Remove(List<EventDelegate> list, EventDelegate ev) { return list != null && list.Remove(ev); }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);

    /// <summary>
    /// Only click, press and drag are forwarded in this stub; NGUI's UIEventListener also offers
    /// handlers such as onHover, onSelect, onScroll and onDrop.
    /// </summary>
    public VoidDelegate onClick;
    public BoolDelegate onPress;
    public VectorDelegate onDrag;

    void OnClick() { if (onClick != null) onClick(gameObject); }
    void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
    void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        return listener != null ? listener : go.AddComponent<UIEventListener>();
    }
}

public class UIButton : MonoBehaviour
{
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();
    [SerializeField] bool mTouchable = true;

    internal bool touchable { get { return mTouchable; } }

    public new bool isEnabled
    {
        // This reads the stored flag, so a button with no collider still counts as enabled, unlike
        // NGUI, where isEnabled also needs an enabled collider.
        get { return enabled && mTouchable; }
        set
        {
            mTouchable = value;
            Collider c = GetComponent<Collider>();
            if (c != null) c.enabled = value;
        }
    }

    void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = null; }
    }

    public override string Describe() { return isEnabled ? "button" : "button disabled"; }
}

public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 pos;
        public GameObject current;
        public GameObject pressed;
    }

    public static UICamera current;
    public static MouseOrTouch currentTouch;
    public static int currentTouchID = -100;
    public static GameObject hoveredObject;
    /// <summary>
    /// selectedObject is a plain field here, so setting it sends no OnSelect messages, unlike NGUI,
    /// whose setter tells the old and the new object of the change.
    /// </summary>
    public static GameObject selectedObject;
    public static Vector2 lastEventPosition;

    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go != null && go.activeInHierarchy) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>Stand-in only: a finger taps go in the middle of the screen: press, release and
    /// click, as the real UICamera delivers them. False when go takes no touch (inactive, or its
    /// collider or button turned off).</summary>
    public static bool Tap(GameObject go)
    {
        if (go == null || !go.activeInHierarchy) return false;
        foreach (Collider c in go.GetComponents<Collider>()) if (!c.enabled) return false;
        foreach (UIButton b in go.GetComponents<UIButton>()) if (!b.touchable) return false;
        current = Object.FindObjectOfType<UICamera>();
        lastEventPosition = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
        currentTouchID = 0;
        currentTouch = new MouseOrTouch { pos = lastEventPosition, current = go, pressed = go };
        hoveredObject = go;
        try
        {
            Notify(go, "OnPress", true);
            selectedObject = go;
            Notify(go, "OnPress", false);
            Notify(go, "OnClick", null);
        }
        finally
        {
            currentTouch = null;
            currentTouchID = -100;
            hoveredObject = null;
            current = null;
        }
        return true;
    }
}

public static class NGUITools
{
    public static void SetChildLayer(Transform t, int layer)
    {
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            child.gameObject.layer = layer;
            SetChildLayer(child, layer);
        }
    }

    public static GameObject AddChild(GameObject parent) { return Place(new GameObject("GameObject"), parent); }
    public static GameObject AddChild(GameObject parent, GameObject prefab) { return Place(Object.Instantiate(prefab), parent); }

    static GameObject Place(GameObject go, GameObject parent)
    {
        if (parent == null) return go;
        Transform t = go.transform;
        t.SetParent(parent.transform, false);
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
        return go;
    }

    public static void SetActive(GameObject go, bool state) { if (go != null) go.SetActive(state); }
}
