// Stand-in for the game engine's (Unity's) Resources: text assets are read from the Resources
// folder beside the program; a prefab asked for by component type is a blank prefab, the
// component on an object with each serialized reference field filled by a blank child carrying
// that component; art (textures, clips, materials, fonts) is a blank placeholder. An array or
// list of objects gets blankArrayLength entries, or the number that BlankPrefabs.json in the
// Resources folder gives the field ("Type.field": n), where the game counts on the prefab's; "n under
// other" puts them under the object of the field other, as the prefab holds them. For a single
// field, "event Method" has the blank part's event list (e.g. an input's onSubmit) call the
// owner's Method, as the prefab's event is set.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>Stand-in only: the folder that text assets are read from.</summary>
        public static string directory = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Stand-in only: how many entries a blank prefab gives an array or list of objects.</summary>
        public static int blankArrayLength = 4;

        const int MaxDepth = 5;
        static Dictionary<string, string> arrayLengths;
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly string[] TextExtensions = { ".txt", ".json", ".bytes", ".csv", ".xml", "" };

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            Object asset;
            if (assets.TryGetValue(key, out asset) && asset) return asset;
            asset = Make(path, type);
            if (asset != null) assets[key] = asset;
            return asset;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            T one = Load<T>(path);
            return one != null ? new[] { one } : new T[0];
        }

        public static void UnloadAsset(Object asset) { }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }

        static string LastSegment(string path)
        {
            int i = path.LastIndexOf('/');
            return i >= 0 ? path.Substring(i + 1) : path;
        }

        static Object Make(string path, Type type)
        {
            string name = LastSegment(path);
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                foreach (string ext in TextExtensions)
                {
                    string file = Path.Combine(directory, path + ext);
                    if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = name };
                }
                if (type == typeof(TextAsset)) return null;
            }
            if (typeof(Component).IsAssignableFrom(type)) return BlankPrefab(type, name);
            if (type == typeof(GameObject) || type == typeof(Object)) return BlankPrefab(typeof(Transform), name).gameObject;
            return Placeholder(type, name);
        }

        static Object Placeholder(Type type, string name)
        {
            if (type.IsAbstract || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                return null;
            Object o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }

        /// <summary>A prefab asset: an object named name carrying type, its serialized fields filled with blank parts.</summary>
        internal static Component BlankPrefab(Type type, string name)
        {
            bool building = EngineLoop.buildingAssets;
            EngineLoop.buildingAssets = true;
            try
            {
                GameObject go = new GameObject(name);
                Component c = type == typeof(Transform) ? go.transform : go.AddComponent(type);
                Fill(c, 0, new List<Type> { type });
                return c;
            }
            finally
            {
                EngineLoop.buildingAssets = building;
            }
        }

        static void Fill(Component c, int depth, List<Type> path)
        {
            for (Type t = c.GetType(); t != null && t.Assembly != Cloner.StubAssembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Cloner.IsSerialized(f) || !Cloner.IsSerializable(f.FieldType)) continue;
                    object value = f.GetValue(c);
                    Type ft = f.FieldType;
                    if (ft == typeof(string)) { if (value == null) f.SetValue(c, ""); continue; }
                    if (ft.IsArray)
                    {
                        Type et = ft.GetElementType();
                        if (value != null && ((Array)value).Length > 0) continue;
                        int n = Fillable(et) ? ArrayLength(t, f.Name) : 0;
                        Array a = Array.CreateInstance(et, n);
                        Transform under = n > 0 ? PartsParent(c, t, f.Name) : null;
                        for (int i = 0; i < n; i++) a.SetValue(Part(c, et, f.Name + "[" + i + "]", depth, path, under), i);
                        f.SetValue(c, a);
                        continue;
                    }
                    if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        Type et = ft.GetGenericArguments()[0];
                        IList list = (IList)(value ?? Activator.CreateInstance(ft));
                        if (list.Count == 0 && Fillable(et))
                        {
                            Transform under = PartsParent(c, t, f.Name);
                            for (int i = 0; i < ArrayLength(t, f.Name); i++) list.Add(Part(c, et, f.Name + "[" + i + "]", depth, path, under));
                        }
                        f.SetValue(c, list);
                        continue;
                    }
                    if (value != null) continue;
                    if (typeof(Object).IsAssignableFrom(ft)) f.SetValue(c, Wire(c, t, f.Name, Part(c, ft, f.Name, depth, path)));
                    else if (ft.IsClass && ft.GetConstructor(Type.EmptyTypes) != null) f.SetValue(c, Activator.CreateInstance(ft));
                }
            }
        }

        static string ArrayEntry(Type owner, string field)
        {
            if (arrayLengths == null)
            {
                string file = Path.Combine(directory, "BlankPrefabs.json");
                arrayLengths = new Dictionary<string, string>();
                if (File.Exists(file))
                    foreach (KeyValuePair<string, System.Text.Json.JsonElement> e in System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, System.Text.Json.JsonElement>>(File.ReadAllText(file)))
                        arrayLengths[e.Key] = e.Value.ToString();
            }
            string entry;
            return arrayLengths.TryGetValue(owner.Name + "." + field, out entry) ? entry : null;
        }

        static int ArrayLength(Type owner, string field)
        {
            string entry = ArrayEntry(owner, field);
            return entry != null ? int.Parse(entry.Split(' ')[0]) : blankArrayLength;
        }

        // The object that a field's blank entries go under: the owner's, or that of the field the
        // entry names after "under".
        static Transform PartsParent(Component owner, Type t, string field)
        {
            string entry = ArrayEntry(t, field);
            int at = entry == null ? -1 : entry.IndexOf(" under ");
            if (at < 0) return owner.transform;
            object under = t.GetField(entry.Substring(at + 7), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(owner);
            return under is GameObject ? ((GameObject)under).transform : ((Component)under).transform;
        }

        // The entry "event Method" of a single field: the part's event list gets a call of the owner's Method.
        static Object Wire(Component owner, Type t, string field, Object part)
        {
            string entry = ArrayEntry(t, field);
            if (entry == null || part == null) return part;
            string[] e = entry.Split(' ');
            IList list = (IList)part.GetType().GetField(e[0]).GetValue(part);
            list.Add(Activator.CreateInstance(list.GetType().GetGenericArguments()[0], owner, e[1]));
            return part;
        }

        static bool Fillable(Type t)
        {
            if (!typeof(Object).IsAssignableFrom(t) || t.IsAbstract || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) return false;
            return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        // The blank part a field of type t holds: a child object for objects and components
        // (filled in turn unless its type is already on the path), a placeholder for art.
        static Object Part(Component owner, Type t, string name, int depth, List<Type> path, Transform parent = null)
        {
            if (!Fillable(t)) return null;
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                GameObject go = new GameObject(name.StartsWith("m_") ? name.Substring(2) : name);
                go.transform.SetParent(parent ?? owner.transform, false);
                if (t == typeof(GameObject)) return go;
                Component part = t == typeof(Transform) ? go.transform : go.AddComponent(t);
                if (depth + 1 < MaxDepth && !path.Contains(t))
                {
                    path.Add(t);
                    Fill(part, depth + 1, path);
                    path.RemoveAt(path.Count - 1);
                }
                return part;
            }
            return Placeholder(t, name);
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this(new byte[0]) { }
        public TextAsset(string text) : this(System.Text.Encoding.UTF8.GetBytes(text)) { }
        internal TextAsset(byte[] data) { this.data = data; }
        public byte[] bytes { get { return data; } }
        public string text
        {
            get
            {
                string s = System.Text.Encoding.UTF8.GetString(data);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }
        public override string ToString() { return text; }
    }
}
