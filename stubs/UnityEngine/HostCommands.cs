// Stand-in for the Unity engine: the host's typed commands (the phone's touch screen and display, shared/design.md).
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class Host
    {
        // Every line, then quit (as the end of input does).
        public static void Run(TextReader input)
        {
            string line;
            while (!HasQuit && (line = input.ReadLine()) != null) Execute(line);
            Quit();
        }

        // One typed command; prints a line when it cannot be done.
        public static void Execute(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return;
            int sp = line.IndexOf(' ');
            string cmd = sp < 0 ? line : line.Substring(0, sp), rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
            sp = rest.IndexOf(' ');
            string path = sp < 0 ? rest : rest.Substring(0, sp), arg = sp < 0 ? "" : rest.Substring(sp + 1);
            try
            {
                switch (cmd)
                {
                    case "tap": Tap(path); break;
                    case "press":
                    case "release":
                        var et = Target<UnityEngine.EventSystems.EventTrigger>(cmd, path, "EventTrigger");
                        if (et == null) break;
                        if (cmd == "press") et.OnPointerDown(new PointerEventData()); else et.OnPointerUp(new PointerEventData());
                        break;
                    case "slide":
                        var s = Target<Slider>(cmd, path, "Slider");
                        if (s == null || !Usable(cmd, path, s) || !Number(cmd, arg, out float v)) break;
                        s.value = v;
                        break;
                    case "type":
                        var f = Target<InputField>(cmd, path, "InputField");
                        if (f != null && Usable(cmd, path, f)) f.text = arg;
                        break;
                    case "key":
                        if (rest.Length == 0) Print("key: which key?"); else Input.pending.Add(rest);
                        break;
                    case "tilt":
                        if (Number(cmd, rest, out float x)) Input.acceleration = new Vector3(x, 0, -1);
                        break;
                    case "wait":
                        if (Number(cmd, rest, out float secs)) Wait(secs);
                        break;
                    case "sleep":
                        if (Number(cmd, rest, out float real)) Sleep(real);
                        break;
                    case "offline": InternetReachable = false; break;
                    case "online": InternetReachable = true; break;
                    case "background": Pause(true); break;
                    case "foreground": Pause(false); break;
                    case "show": Output.Write(Show()); break;
                    case "quit": Quit(); break;
                    default: Print("unknown command: " + cmd); break;
                }
            }
            catch (Exception e) { LogException(e); }
        }

        // Frames at the frame rate in real time, so the phone's clock (DateTime.Now) moves with the game's.
        static void Sleep(float seconds)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            double start = Time.ut;
            while (Time.ut - start < seconds - 1e-6 && !HasQuit)
            {
                Frame();
                int ahead = (int)((Time.ut - start) * 1000 - clock.ElapsedMilliseconds);
                if (ahead > 0) System.Threading.Thread.Sleep(ahead);
            }
        }

        static void Tap(string path)
        {
            var g = Active("tap", path);
            if (g == null) return;
            var b = g.GetComponent<Button>();
            var t = g.GetComponent<Toggle>();
            Selectable s = (Selectable)b ?? t;
            if (s == null) Print("tap: " + path + " has no Button or Toggle");
            else if (Usable("tap", path, s))
            {
                if (b != null) b.OnPointerClick(new PointerEventData()); else t.OnPointerClick(new PointerEventData());
            }
        }

        static GameObject Active(string cmd, string path)
        {
            var g = path.Length == 0 ? null : FindActive(path);
            if (g == null) Print(cmd + ": no active object " + path);
            return g;
        }

        static T Target<T>(string cmd, string path, string what) where T : Component
        {
            var g = Active(cmd, path);
            if (g == null) return null;
            var c = g.GetComponent<T>();
            if (c == null) Print(cmd + ": " + path + " has no " + what);
            return c;
        }

        static bool Usable(string cmd, string path, Selectable s)
        {
            if (s.enabled && s.interactable) return true;
            Print(cmd + ": " + path + " is not interactable");
            return false;
        }

        static bool Number(string cmd, string text, out float v)
        {
            if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out v)) return true;
            Print(cmd + ": not a number: " + text);
            return false;
        }

        // The screen: each active UI object (one with a RectTransform) under an enabled Canvas, none under a
        // CanvasGroup at alpha 0, indented two spaces per level below the Canvas, with what it shows.
        public static string Show()
        {
            var sb = new StringBuilder();
            foreach (var g in ActiveObjects())
            {
                var canvas = g.GetComponent<Canvas>();
                if (canvas == null || !canvas.enabled) continue;
                if (g.transform._parent != null && g.transform._parent.GetComponentInParent<Canvas>() != null) continue;
                ShowTree(g, 0, sb);
            }
            return sb.ToString();
        }

        static void ShowTree(GameObject g, int depth, StringBuilder sb)
        {
            if (!g.activeInHier) return;
            var group = g.GetComponent<CanvasGroup>();
            if (group != null && group.alpha <= 0) return;
            if (g.transform is RectTransform)
            {
                sb.Append(' ', depth * 2).Append(g.objName);
                var text = g.GetComponent<Text>();
                if (text != null && text.enabled) sb.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
                var b = g.GetComponent<Button>();
                if (b != null) sb.Append(b.enabled && b.interactable ? " [button]" : " [button, disabled]");
                var t = g.GetComponent<Toggle>();
                if (t != null) sb.Append(t.isOn ? " [toggle on]" : " [toggle off]");
                var s = g.GetComponent<Slider>();
                if (s != null) sb.Append(" [slider ").Append(s.value.ToString(CultureInfo.InvariantCulture)).Append(']');
                var f = g.GetComponent<InputField>();
                if (f != null) sb.Append(" [input \"").Append(f.text).Append("\"]");
                sb.Append('\n');
            }
            foreach (var c in g.transform.children) ShowTree(c.gameObject, depth + 1, sb);
        }
    }
}
