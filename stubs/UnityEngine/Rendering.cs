// Stand-in for the game engine's (Unity's) drawing, sound and animation parts. Nothing is drawn
// or heard: each part holds what is set, so the game can read it back. Camera viewport maths
// works for real.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width = 1, height = 1;
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// Any non-empty array gives true in this stub and nothing is decoded, so width and height
        /// stay as they were; Unity decodes PNG or JPG data and resizes the texture to fit it.
        /// </summary>
        public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
        public void Apply() { }
    }

    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7, RGB565 = 4 }

    public class RenderTexture : Texture
    {
        public int depth;
        public RenderTextureFormat format;
        public bool created;
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width; this.height = height; this.depth = depth; this.format = format;
        }
        public bool Create() { created = true; return true; }
        public void Release() { created = false; }
        public bool IsCreated() { return created; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Every name gives a new shader in this stub, unlike Unity, which gives null when no
        /// shader has that name.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    /// <summary>Shader properties set through a material or a property block, kept by name.</summary>
    public class ShaderValues
    {
        internal readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public void SetFloat(string name, float value) { values[name] = value; }
        public float GetFloat(string name) { object v; return values.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
        public void SetInt(string name, int value) { values[name] = (float)value; }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public void SetColor(string name, Color value) { values[name] = value; }
        public Color GetColor(string name) { object v; return values.TryGetValue(name, out v) && v is Color ? (Color)v : Color.clear; }
        public void SetVector(string name, Vector4 value) { values[name] = value; }
        public Vector4 GetVector(string name) { object v; return values.TryGetValue(name, out v) && v is Vector4 ? (Vector4)v : Vector4.zero; }
        public void SetTexture(string name, Texture value) { values[name] = value; }
        public Texture GetTexture(string name) { object v; return values.TryGetValue(name, out v) ? v as Texture : null; }
        public bool HasProperty(string name) { return values.ContainsKey(name); }
    }

    public class Material : Object
    {
        readonly ShaderValues properties = new ShaderValues();
        public Shader shader;
        public Texture mainTexture;
        public Color color = Color.white;
        public int renderQueue = 2000;

        public Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { CopyPropertiesFromMaterial(source); shader = source.shader; }

        public void SetFloat(string n, float v) { properties.SetFloat(n, v); }
        public float GetFloat(string n) { return properties.GetFloat(n); }
        public void SetInt(string n, int v) { properties.SetInt(n, v); }
        public int GetInt(string n) { return properties.GetInt(n); }
        public void SetColor(string n, Color v) { properties.SetColor(n, v); }
        public Color GetColor(string n) { return properties.GetColor(n); }
        public void SetVector(string n, Vector4 v) { properties.SetVector(n, v); }
        public Vector4 GetVector(string n) { return properties.GetVector(n); }
        public void SetTexture(string n, Texture v) { properties.SetTexture(n, v); }
        public Texture GetTexture(string n) { return properties.GetTexture(n); }
        /// <summary>
        /// Always true in this stub, whatever was set; in Unity the answer depends on the
        /// properties of the material's shader.
        /// </summary>
        public bool HasProperty(string n) { return true; }
        public void CopyPropertiesFromMaterial(Material m)
        {
            properties.values.Clear();
            foreach (KeyValuePair<string, object> p in m.properties.values) properties.values[p.Key] = p.Value;
            mainTexture = m.mainTexture;
            color = m.color;
        }
    }

    public sealed class MaterialPropertyBlock : ShaderValues
    {
        public void Clear() { values.Clear(); }
    }

    public static class Graphics
    {
        /// <summary>
        /// Nothing is drawn or copied in this stub, so the destination keeps whatever it held;
        /// Unity renders the source into it.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
    }

    public class Font : Object { }
    public class Sprite : Object { }
    public class Mesh : Object { }

    public class AudioClip : Object
    {
        public float length;
    }

    public class Renderer : Component
    {
        readonly MaterialPropertyBlock block = new MaterialPropertyBlock();
        Material instanceMaterial;
        public Material sharedMaterial;
        public Material[] sharedMaterials = new Material[0];
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public int sortingLayerID;
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }

        public Material material
        {
            get
            {
                if (instanceMaterial == null)
                {
                    instanceMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
                    instanceMaterial.name = (sharedMaterial != null ? sharedMaterial.name : "Default") + " (Instance)";
                }
                return instanceMaterial;
            }
            set { instanceMaterial = value; sharedMaterial = value; }
        }

        /// <summary>
        /// The getter gives only the one instance material and the setter keeps only the first
        /// element, unlike Unity, which gives and takes every material of the renderer.
        /// </summary>
        public Material[] materials { get { return new[] { material }; } set { if (value.Length > 0) material = value[0]; } }

        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            dest.values.Clear();
            foreach (KeyValuePair<string, object> p in block.values) dest.values[p.Key] = p.Value;
        }

        public override string Describe()
        {
            if (block.values.Count == 0) return null;
            List<string> parts = new List<string>();
            foreach (KeyValuePair<string, object> p in block.values)
                parts.Add(p.Key + "=" + (p.Value is float ? ((float)p.Value).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) : p.Value));
            return "shader(" + string.Join(" ", parts) + ")";
        }

        public void SetPropertyBlock(MaterialPropertyBlock source)
        {
            block.values.Clear();
            if (source == null) return;
            foreach (KeyValuePair<string, object> p in source.values) block.values[p.Key] = p.Value;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5f;
        public bool emitting = true;
        public void Clear() { }
    }

    public class LineRenderer : Renderer
    {
        public int positionCount;
        readonly Dictionary<int, Vector3> positions = new Dictionary<int, Vector3>();
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public Vector3 GetPosition(int index) { Vector3 p; return positions.TryGetValue(index, out p) ? p : Vector3.zero; }
    }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (Object o in EngineLoop.LiveObjectsOfType(typeof(Camera)))
                    if (((Camera)o).gameObject.CompareTag("MainCamera")) return (Camera)o;
                return null;
            }
        }

        public float depth;
        public float fieldOfView = 60f;
        public float orthographicSize = 5f;
        public bool orthographic;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public int cullingMask = -1;
        public Color backgroundColor = Color.black;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public RenderTexture targetTexture;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        public float aspect
        {
            get
            {
                if (targetTexture != null) return (float)targetTexture.width / targetTexture.height;
                return Screen.width * rect.width / (Screen.height * rect.height);
            }
        }

        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : (int)(Screen.width * rect.width); } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : (int)(Screen.height * rect.height); } }

        // Half the view's height at distance z in front of the camera.
        float HalfHeight(float z) { return orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float hh = HalfHeight(v.z), hw = hh * aspect;
            Vector3 local = new Vector3((v.x * 2f - 1f) * hw, (v.y * 2f - 1f) * hh, v.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (w - transform.position);
            float hh = HalfHeight(local.z), hw = hh * aspect;
            if (hh == 0f) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(local.x / hw * 0.5f + 0.5f, local.y / hh * 0.5f + 0.5f, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z)); }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 v = WorldToViewportPoint(w);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 s) { return new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z); }
        public Vector3 ViewportToScreenPoint(Vector3 v) { return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z); }

        public void Render() { }
    }

    public class ParticleSystem : Component
    {
        Color start = Color.white;
        bool playing;

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public Color startColor { get { return system.start; } set { system.start = value; } }
            /// <summary>
            /// Always true in this stub and the setter is ignored; Unity reports and applies the
            /// loop setting.
            /// </summary>
            public bool loop { get { return true; } set { } }
        }

        public MainModule main { get { return new MainModule(this); } }
        public bool isPlaying { get { return playing; } }
        public bool isStopped { get { return !playing; } }
        public void Play() { playing = true; }
        public void Play(bool withChildren) { playing = true; }
        public void Stop() { playing = false; }
        public void Stop(bool withChildren) { playing = false; }
        public void Pause() { playing = false; }
        public void Clear() { }
        public void Simulate(float t) { }
    }

    public class ParticleSystemRenderer : Renderer { }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        string current;

        public bool isPlaying { get { return current != null; } }
        /// <summary>Stand-in only: the clip last played, or null once stopped.</summary>
        public string playingClip { get { return current; } }
        /// <summary>
        /// With no clip this stub still gives true and marks an empty name as playing, while Unity
        /// gives false when there is nothing to play.
        /// </summary>
        public bool Play() { current = clip != null ? clip.name : ""; return true; }
        public bool Play(string animation) { current = animation; return true; }
        /// <summary>Stand-in only: how long a clip of a blank animation lasts, in seconds.</summary>
        public float clipLength = 1f;
        /// <summary>
        /// Any name gives a new clip of clipLength seconds in this stub; Unity gives null for a
        /// clip the component does not hold.
        /// </summary>
        public AnimationClip GetClip(string name) { return new AnimationClip { name = name, length = clipLength }; }
        public bool IsPlaying(string name) { return current == name; }
        public void Stop() { current = null; }
        public void Stop(string name) { if (current == name) current = null; }
        public void Rewind() { }
        public void Sample() { }
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    public class RuntimeAnimatorController : Object { }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        /// <summary>Stand-in only: the state last played or the trigger last set.</summary>
        public string lastState;

        public void Play(string stateName) { lastState = stateName; }
        public void Play(string stateName, int layer) { lastState = stateName; }
        public void Play(string stateName, int layer, float normalizedTime) { lastState = stateName; }
        public void SetTrigger(string name) { parameters[name] = true; lastState = name; }
        public void ResetTrigger(string name) { parameters.Remove(name); }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && v is bool && (bool)v; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) { object v; return parameters.TryGetValue(name, out v) && v is int ? (int)v : 0; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) { object v; return parameters.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
        public void Rebind() { parameters.Clear(); lastState = null; }

        // Stand-in only: the animation events of the state an animator plays when enabled. The
        // clips are not here: Resources/AnimationEvents.json gives them by the name of the script
        // they call, {"Script": {"Method": seconds, ...}}; that script, on the animator's object or
        // above it, gets each method at its time, as the clip would call it.
        static Dictionary<string, Dictionary<string, float>> clipEvents;
        List<KeyValuePair<string, float>> pendingEvents;
        MonoBehaviour eventReceiver;
        float eventsStart;

        void OnEnable()
        {
            if (clipEvents == null)
            {
                TextAsset table = Resources.Load<TextAsset>("AnimationEvents");
                clipEvents = table != null ? Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, float>>>(table.text)
                    : new Dictionary<string, Dictionary<string, float>>();
            }
            pendingEvents = null;
            for (Transform t = transform; t != null && pendingEvents == null; t = t.parent)
            {
                foreach (MonoBehaviour m in t.GetComponents<MonoBehaviour>())
                {
                    Dictionary<string, float> events;
                    if (!clipEvents.TryGetValue(m.GetType().Name, out events)) continue;
                    eventReceiver = m;
                    pendingEvents = events.OrderBy(e => e.Value).ToList();
                    eventsStart = Time.time;
                    break;
                }
            }
        }

        /// <summary>
        /// Each frame sends every event whose time since OnEnable has passed, earliest first, so a
        /// long frame can send several at once; once the list is empty nothing more is sent until
        /// the animator is enabled again.
        /// </summary>
        void Update()
        {
            while (pendingEvents != null && pendingEvents.Count > 0 && Time.time - eventsStart >= pendingEvents[0].Value)
            {
                string method = pendingEvents[0].Key;
                pendingEvents.RemoveAt(0);
                EngineLoop.Message(eventReceiver, method, null);
            }
        }

        void OnDisable() { pendingEvents = null; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        public float volume = 1f;
        public float pitch = 1f;
        public bool playOnAwake = true;
        bool playing;

        public bool isPlaying { get { return playing; } }
        public void Play() { playing = clip != null; }
        public void Play(ulong delay) { Play(); }
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
        public void Stop() { playing = false; }
        public void Pause() { playing = false; }
        public override string Describe() { return playing ? "playing " + clip.name : null; }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center = Vector3.zero;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        public Vector3 center = Vector3.zero;
    }
}
