// The host's part, a stand-in for the Unity player (not Unity's code): creates the start scene's
// Main object with a desktop build's inspector settings, runs frames, and takes the user's input
// as typed lines on standard input: show, click NAME, type NAME TEXT, key KEY, wait SECONDS, quit.
// Options: --data DIR (PlayerPrefs), --channel NAME (TapTap: with the SDK stand-in of SdkPlugin.cs),
// --sdk-fail-logins N (for tests: the SDK's next N logins fail).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using DalleLio;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.OutputEncoding = Encoding.UTF8;
            var channel = DalleLio.Main.eChannel.InApp;
            int failLogins = 0;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--data") Application.persistentDataPath = args[i + 1];
                if (args[i] == "--channel") channel = Enum.Parse<DalleLio.Main.eChannel>(args[i + 1]);
                if (args[i] == "--sdk-fail-logins") failLogins = int.Parse(args[i + 1]);
            }
            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null) lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            var player = new GamePlayer(channel);
            // A phone build's channels come with the SDK plugin; a desktop in-app build has none.
            if (channel != DalleLio.Main.eChannel.InApp) player.Main.Plugin = new SdkPlugin { FailLogins = failLogins };
            var clock = Stopwatch.StartNew();
            double waitUntil = 0;
            while (!Application.isQuitting)
            {
                if (clock.Elapsed.TotalSeconds >= waitUntil && lines.TryTake(out var line))
                {
                    var parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length == 0) continue;
                    switch (parts[0])
                    {
                        case "show": Console.Write(player.Show()); break;
                        case "click": Console.WriteLine(player.Click(parts[1]) ? "clicked " + parts[1] : "no active node " + parts[1]); break;
                        case "type": Console.WriteLine(player.Type(parts[1], parts.Length > 2 ? parts[2] : "") ? "typed " + parts[1] : "no input field " + parts[1]); break;
                        case "key": Input.PressKey(Enum.Parse<KeyCode>(parts[1], true)); break;
                        case "wait": waitUntil = clock.Elapsed.TotalSeconds + double.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture); break;
                        case "quit": Application.Quit(); break;
                        default: Console.WriteLine("unknown command " + parts[0]); break;
                    }
                    Console.Out.Flush();
                    continue;
                }
                if (lines.IsCompleted && clock.Elapsed.TotalSeconds >= waitUntil) break;
                player.Frame();
                Thread.Sleep(15);
            }
            UnityEngine.Object.Destroy(player.Main.gameObject);
            return 0;
        }
    }

    /// <summary>The start scene and the EventSystem's part: finds windows and nodes by name.</summary>
    public class GamePlayer
    {
        readonly Stopwatch mClock = Stopwatch.StartNew();
        double mLast;

        public DalleLio.Main Main { get; }

        public GamePlayer(DalleLio.Main.eChannel channel)
        {
            var startup = new GameObject("Startup");
            var go = new GameObject("Main");
            Main = go.AddComponent<DalleLio.Main>();
            Main.Channel = channel;
            Main.LoginServer = DalleLio.Main.eLoginServer.Local;
            Main.ResPlatform = DalleLio.Main.eResPlatform.Windows;
            Main.Startup = startup;
        }

        public void Frame()
        {
            double now = mClock.Elapsed.TotalSeconds;
            // Each frame's delta is capped at 0.1 s here, tighter than Unity, whose
            // Time.maximumDeltaTime defaults to a third of a second.
            PlayerLoop.Frame((float)Math.Min(now - mLast, 0.1));
            mLast = now;
        }

        /// <summary>Open windows, top layer first; the window on top of a layer first.</summary>
        public Transform[] Windows()
        {
            var root = Gui.Root;
            if (!root) return new Transform[0];
            var result = new System.Collections.Generic.List<Transform>();
            for (int l = root.transform.childCount - 1; l >= 0; l--)
            {
                var layer = root.transform.GetChild(l);
                for (int w = layer.childCount - 1; w >= 0; w--)
                {
                    var node = layer.GetChild(w);
                    if (!node.gameObject.activeInHierarchy) continue;
                    for (int v = 0; v < node.childCount; v++)
                        if (node.GetChild(v).gameObject.activeInHierarchy) result.Add(node.GetChild(v));
                }
            }
            return result.ToArray();
        }

        public string Show()
        {
            var sb = new StringBuilder();
            foreach (var window in Windows())
            {
                sb.AppendLine("== " + window.name);
                Describe(window, 1, sb);
            }
            // The scene's overhead bars and combat texts, drawn on the 3D canvas.
            var canvas = UICanvas3D.Canvas3D.transform;
            if (canvas.childCount > 0)
            {
                sb.AppendLine("== Canvas3D");
                Describe(canvas, 1, sb);
            }
            return sb.ToString();
        }

        static void Describe(Transform node, int depth, StringBuilder sb)
        {
            for (int i = 0; i < node.childCount; i++)
            {
                var child = node.GetChild(i);
                if (!child.gameObject.activeSelf) continue;
                var value = Value(child.gameObject);
                if (value != null) sb.Append(' ', depth * 2).Append(child.name).AppendLine(value);
                Describe(child, value != null ? depth + 1 : depth, sb);
            }
        }

        static string Value(GameObject go)
        {
            var parts = new System.Collections.Generic.List<string>();
            var text = go.GetComponent<Text>();
            if (text) parts.Add(": " + text.text);
            var input = go.GetComponent<InputField>();
            if (input) parts.Add(": [" + input.text + "]");
            var toggle = go.GetComponent<Toggle>();
            if (toggle) parts.Add(toggle.isOn ? " (on)" : " (off)");
            var image = go.GetComponent<Image>();
            if (image && image.enabled && (image.sprite || image.fillAmount < 1))
                parts.Add(" <" + (image.sprite ? image.sprite.name : "") + (image.fillAmount < 1 ? " " + image.fillAmount.ToString("0.##") : "") + ">");
            if (go.GetComponents<IPointerClickHandler>().Length > 0) parts.Add(" [click]");
            return parts.Count > 0 ? string.Concat(parts) : null;
        }

        /// <summary>The first active node of that name (or path Window/Node/...) in the topmost window that has it.</summary>
        public GameObject Find(string path)
        {
            var names = path.Split('/');
            foreach (var window in Windows())
            {
                Transform node = window;
                int start = names.Length > 1 && names[0] == window.name ? 1 : 0;
                if (names.Length > 1 && start == 0) continue;
                for (int i = start; i < names.Length && node != null; i++) node = FindActive(node, names[i]);
                if (node != null) return node.gameObject;
            }
            return null;
        }

        static Transform FindActive(Transform parent, string name)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                var child = parent.GetChild(i);
                if (!child.gameObject.activeSelf) continue;
                if (child.name == name) return child;
                var found = FindActive(child, name);
                if (found != null) return found;
            }
            return null;
        }

        public bool Click(string path)
        {
            var go = Find(path);
            if (!go) return false;
            // Every click handler on the named node gets an empty event, with no raycast. Unity's
            // EventSystem sends a click to the node under the pointer, or to its nearest ancestor
            // that handles clicks, so a covered node would not get it there.
            foreach (var handler in go.GetComponents<IPointerClickHandler>()) handler.OnPointerClick(new PointerEventData());
            return true;
        }

        public bool Type(string path, string text)
        {
            var input = Find(path)?.GetComponent<InputField>();
            if (!input) return false;
            // The whole text is set at once, which fires onValueChanged only if the text changes.
            // In Unity a user's typing changes the text per character and ends with onEndEdit,
            // which does not happen here.
            input.text = text;
            return true;
        }
    }
}
