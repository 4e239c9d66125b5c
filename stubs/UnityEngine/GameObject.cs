// Stand-in for the game engine's (Unity's) GameObject: components, active state, layer, tag,
// and the messages (Awake, OnEnable, OnDisable ...) that activation sends to its behaviours.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        readonly Transform ownTransform;
        internal bool active = true;
        internal bool isAsset;
        internal bool keepOnLoad;

        public int layer;
        /// <summary>
        /// Any string is accepted here, whereas Unity's tag setter throws a UnityException when the
        /// tag is not defined in the project's tag list.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            isAsset = EngineLoop.buildingAssets;
            ownTransform = new Transform();
            Attach(ownTransform);
            EngineLoop.Register(this);
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return ownTransform; } }
        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || isAsset || !active) return false;
                Transform p = ownTransform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            EngineLoop.ChangeHierarchy(this, () => active = value);
        }

        /// <summary>
        /// This is a plain string comparison, so an undefined tag just gives false; Unity logs an
        /// error for a tag that is not defined.
        /// </summary>
        public bool CompareTag(string t) { return tag == t; }

        void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
            EngineLoop.Register(c);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (object a in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                RequireComponent r = (RequireComponent)a;
                foreach (Type req in new[] { r.m_Type0, r.m_Type1 })
                    if (req != null && !req.IsAbstract && GetComponent(req) == null) AddComponent(req);
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is Behaviour) EngineLoop.Refresh((Behaviour)c);
            return c;
        }

        internal Component AddComponentSilently(Type type)
        {
            Component c = type == typeof(Transform) ? ownTransform : (Component)Activator.CreateInstance(type, true);
            if (c != ownTransform) Attach(c);
            return c;
        }

        internal void RemoveComponent(Component c) { components.Remove(c); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public Component GetComponent(string typeName)
        {
            foreach (Component c in components)
                if (!c.destroyed && c.GetType().Name == typeName) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
                if (!c.destroyed && c is T) list.Add((T)(object)c);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.active) return;
            foreach (Component c in go.components)
                if (!c.destroyed && c is T) list.Add((T)(object)c);
            foreach (Transform child in go.ownTransform.children) Collect(child.gameObject, includeInactive, list);
        }

        /// <summary>
        /// This walks every ancestor whatever its active state, whereas Unity's parameterless
        /// GetComponentInParent skips inactive GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = ownTransform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        /// <summary>
        /// The options argument is ignored here; with RequireReceiver, Unity logs an error when no
        /// component has the method, but this stub stays silent.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) EngineLoop.Message((MonoBehaviour)c, methodName, value);
        }

        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!activeInHierarchy) return;
            SendMessage(methodName, value, options);
            foreach (Transform child in ownTransform.children.ToArray()) child.gameObject.BroadcastMessage(methodName, value, options);
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in EngineLoop.SceneObjects())
                if (go.activeInHierarchy && go.name == name) return go;
            return null;
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
