// Stand-in for the game engine's (Unity's) object cloning: Instantiate copies a whole object
// tree with its components, copying serialized fields and pointing references inside the tree
// at their copies, as the engine's serializer does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    static class Cloner
    {
        internal static readonly Assembly StubAssembly = typeof(Cloner).Assembly;

        internal static GameObject CloneHierarchy(GameObject src, Transform parent, bool worldSpace)
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            bool building = EngineLoop.buildingAssets;
            EngineLoop.buildingAssets = false;
            EngineLoop.suspended++;
            GameObject root;
            try
            {
                root = CopyObject(src, map, pairs);
                foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map);
                root.name = src.name + "(Clone)";
                if (parent != null) root.transform.SetParent(parent, worldSpace);
            }
            finally
            {
                EngineLoop.suspended--;
                EngineLoop.buildingAssets = building;
            }
            if (!root.isAsset) EngineLoop.RefreshTree(root);
            return root;
        }

        internal static Component Counterpart(GameObject src, GameObject clone, Component original)
        {
            Transform path = original.transform;
            List<int> indices = new List<int>();
            for (Transform t = path; t != src.transform; t = t.parent) indices.Insert(0, t.GetSiblingIndex());
            Transform target = clone.transform;
            foreach (int i in indices) target = target.GetChild(i);
            int n = original.gameObject.components.IndexOf(original);
            return target.gameObject.components[n];
        }

        static GameObject CopyObject(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject dst = new GameObject(src.name);
            dst.layer = src.layer;
            dst.tag = src.tag;
            dst.active = src.active;
            Transform st = src.transform, dt = dst.transform;
            dt.localPosition = st.localPosition;
            dt.localRotation = st.localRotation;
            dt.localScale = st.localScale;
            map[src] = dst;
            map[st] = dt;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = dst.AddComponentSilently(c.GetType());
                if (c is Behaviour) ((Behaviour)copy).isEnabled = ((Behaviour)c).isEnabled;
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in st.children)
            {
                if (child.gameObject.destroyed) continue;
                GameObject cc = CopyObject(child.gameObject, map, pairs);
                cc.transform.SetParent(dt, false);
            }
            return dst;
        }

        static readonly Type[] EngineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != null && Array.IndexOf(EngineBases, t) < 0; t = t.BaseType)
            {
                bool stub = t.Assembly == StubAssembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType) || f.IsInitOnly) continue;
                    if (!stub && !(IsSerialized(f) && IsSerializable(f.FieldType))) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, stub));
                }
            }
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        internal static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            // The engine serializes the game's own [Serializable] classes, never the runtime's
            // collections (a Dictionary is marked [Serializable] for .NET but not kept by the engine).
            return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
                && t.Assembly != typeof(object).Assembly;
        }

        static object CopyValue(object v, Dictionary<object, object> map, bool stub)
        {
            if (v == null) return null;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Delegate) return null;
            object mapped;
            if (map.TryGetValue(v, out mapped)) return mapped;
            if (v is Object) return v;
            if (t.IsArray)
            {
                Array a = (Array)v;
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = copy;
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, stub), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                map[v] = list;
                foreach (object o in (IList)v) list.Add(CopyValue(o, map, stub));
                return list;
            }
            if (!t.IsDefined(typeof(SerializableAttribute), false)) return stub ? v : null;
            object obj = RuntimeHelpers.GetUninitializedObject(t);
            map[v] = obj;
            for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(obj, CopyValue(f.GetValue(v), map, stub));
            return obj;
        }

        sealed class ReferenceComparer : IEqualityComparer<object>
        {
            internal static readonly ReferenceComparer Instance = new ReferenceComparer();
            public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(object o) { return RuntimeHelpers.GetHashCode(o); }
        }
    }
}
