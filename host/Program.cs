// The start: does the engine's part and no more. It loads the first scene, runs frames, and
// reads typed commands on standard input as a player's screen and finger would be:
//   show           prints the active objects (paths, positions, what their widgets display)
//   click PATH     touches the object at PATH (press, release, click, delivered as NGUI's UICamera does)
//   key NAME       presses a key (KeyCode name, e.g. Escape for the back button)
//   type PATH TEXT touches the input field at PATH (it takes the focus: `key Return` submits it) and
//                  types TEXT into it, in place of what it held
//   wait SECONDS   runs frames for that much game time
//   quit
// Options: --server URL (or GAME_SERVER) points the game at a server on this machine;
// --data DIR (or GAME_DATA_DIR) is where saved data (PlayerPrefs) goes; --fast runs frames
// without waiting for real time.
using System;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;

static class Program
{
    const string FirstScene = "Title";
    static bool fast;

    static int Main(string[] args)
    {
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--server" && i + 1 < args.Length) Environment.SetEnvironmentVariable("GAME_SERVER", args[++i]);
            else if (args[i] == "--data" && i + 1 < args.Length) Application.persistentDataPath = args[++i];
            else if (args[i] == "--fast") fast = true;
        }
        Assembly.Load("Game");
        EngineLoop.LoadScene(FirstScene);
        RunFrames(1);

        string line;
        while ((line = Console.ReadLine()) != null && !Application.quitRequested)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            int space = line.IndexOf(' ');
            string cmd = space < 0 ? line : line.Substring(0, space);
            string arg = space < 0 ? "" : line.Substring(space + 1).Trim();
            switch (cmd)
            {
                case "show": Show(); break;
                case "click": Click(arg); break;
                case "key": Key(arg); break;
                case "type": Type(arg); break;
                case "wait":
                    float seconds;
                    if (float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds))
                        RunFrames(Math.Max(1, (int)Math.Round(seconds / EngineLoop.FrameStep)));
                    else Console.WriteLine("wait: seconds expected");
                    break;
                case "quit": return 0;
                default: Console.WriteLine("commands: show, click PATH, key NAME, type PATH TEXT, wait SECONDS, quit"); break;
            }
        }
        return 0;
    }

    static void RunFrames(int frames)
    {
        Stopwatch clock = Stopwatch.StartNew();
        for (int i = 0; i < frames; i++)
        {
            EngineLoop.Frame();
            if (fast) continue;
            int ahead = (int)((i + 1) * EngineLoop.FrameStep * 1000 - clock.ElapsedMilliseconds);
            if (ahead > 0) Thread.Sleep(ahead);
        }
    }

    static void Show()
    {
        StringBuilder sb = new StringBuilder();
        foreach (GameObject root in EngineLoop.Roots()) Show(root, "", sb);
        Console.Write(sb.ToString());
        Console.WriteLine("--");
    }

    static void Show(GameObject go, string parentPath, StringBuilder sb)
    {
        string path = parentPath + "/" + go.name;
        sb.Append(path);
        if (!go.activeSelf)
        {
            sb.AppendLine("  (inactive)");
            return;
        }
        Transform t = go.transform;
        if (t.localPosition != Vector3.zero) sb.Append("  pos=").Append(t.localPosition);
        if (t.localScale != Vector3.one) sb.Append("  scale=").Append(t.localScale);
        foreach (Component c in go.GetComponents<Component>())
        {
            string d = c.Describe();
            if (d != null) sb.Append("  ").Append(d);
        }
        sb.AppendLine();
        for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i).gameObject, path, sb);
    }

    static GameObject Find(string path)
    {
        string[] parts = path.Trim('/').Split('/');
        foreach (GameObject root in EngineLoop.Roots())
        {
            if (root.name != parts[0]) continue;
            if (parts.Length == 1) return root;
            Transform t = root.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
            if (t != null) return t.gameObject;
        }
        return null;
    }

    static void Click(string path)
    {
        GameObject go = Find(path);
        if (go == null || !go.activeInHierarchy)
        {
            Console.WriteLine("click: no active object at " + path);
            return;
        }
        if (!UICamera.Tap(go)) Console.WriteLine("click: " + path + " takes no touch (turned off)");
        RunFrames(1);
    }

    /// <summary>The path is the shortest start of the argument that names an input field (names may hold spaces).</summary>
    static void Type(string arg)
    {
        for (int space = arg.IndexOf(' '); space > 0; space = arg.IndexOf(' ', space + 1))
        {
            GameObject go = Find(arg.Substring(0, space));
            UIInput input = go != null && go.activeInHierarchy ? go.GetComponent<UIInput>() : null;
            if (input == null) continue;
            UICamera.Tap(go);
            input.value = arg.Substring(space + 1);
            RunFrames(1);
            return;
        }
        Console.WriteLine("type: no active input field in " + arg);
    }

    static void Key(string name)
    {
        KeyCode key;
        if (!Enum.TryParse(name, true, out key))
        {
            Console.WriteLine("key: unknown key " + name);
            return;
        }
        Input.Press(key);
        RunFrames(2);
    }
}
