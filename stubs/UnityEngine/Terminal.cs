// Stand-in for the Unity engine: the phone's screen and touch, as commands read a line at a time and a plain-text view of the visible panels.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Terminal
    {
        // Where OpenURL lines go while the terminal runs.
        internal static TextWriter Output;

        public static void Run(TextReader input, TextWriter output)
        {
            Output = output;
            EngineLoop.Frame();
            while (!EngineLoop.Quitting)
            {
                string line = input.ReadLine();
                Execute(line ?? "quit", output);
            }
        }

        public static void Execute(string line, TextWriter output)
        {
            Output = output;
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return;
            string command = words[0].ToLowerInvariant();
            switch (command)
            {
                case "quit":
                    // The player leaves the app, as on a phone: it is paused first, then closed.
                    EngineLoop.SendToAll("OnApplicationPause", true);
                    Application.Quit();
                    return;
                case "show":
                    Show(output);
                    return;
                case "wait":
                    if (words.Length == 2 && TryNumber(words[1], out float seconds)) { EngineLoop.Wait(seconds); return; }
                    break;
                case "tap":
                    if (words.Length != 1) break;
                    EventSystem.sSelected = null;
                    Input.Press(new Vector2(Screen.width / 2f, Screen.height / 2f));
                    EngineLoop.Frame();
                    Input.Release();
                    EngineLoop.Frame();
                    return;
                case "click":
                    {
                        int n = 1;
                        if (words.Length == 3 && int.TryParse(words[2], out n) && n >= 1 || words.Length == 2) { Click(words[1], n, output); return; }
                        break;
                    }
                case "type":
                    if (words.Length >= 2)
                    {
                        InputField field = Find<InputField>(words[1], 1, output, "input field");
                        if (field == null) return;
                        string rest = line.Trim().Substring(4).TrimStart();
                        field.text = rest.Substring(words[1].Length).TrimStart();
                        EngineLoop.Frame();
                        return;
                    }
                    break;
                case "slide":
                    if (words.Length == 3 && TryNumber(words[2], out float value))
                    {
                        Slider slider = Find<Slider>(words[1], 1, output, "slider");
                        if (slider == null) return;
                        slider.value = value;
                        EngineLoop.Frame();
                        return;
                    }
                    break;
                case "key":
                    if (words.Length == 2)
                    {
                        if (!Enum.TryParse(words[1], true, out KeyCode key) || int.TryParse(words[1], out _)) { output.WriteLine("unknown key: " + words[1]); return; }
                        Input.PressKey(key);
                        EngineLoop.Frame();
                        return;
                    }
                    break;
                case "axis":
                    if (words.Length == 3 && TryNumber(words[2], out float axis)) { Input.SetAxis(words[1], axis); EngineLoop.Frame(); return; }
                    break;
                case "gyro":
                    if (words.Length == 7)
                    {
                        float[] v = new float[6];
                        bool ok = true;
                        for (int i = 0; i < 6; i++) ok &= TryNumber(words[i + 1], out v[i]);
                        if (!ok) break;
                        Input.SetGyro(new Vector3(v[0], v[1], v[2]), new Vector3(v[3], v[4], v[5]));
                        EngineLoop.Frame();
                        return;
                    }
                    break;
                default:
                    output.WriteLine("unknown command: " + line.Trim());
                    return;
            }
            output.WriteLine("bad arguments: " + line.Trim());
        }

        static bool TryNumber(string s, out float value) => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

        // The button's listeners run with the pointer over the UI for the frame that follows.
        static void Click(string name, int n, TextWriter output)
        {
            Button button = Find<Button>(name, n, output, "button");
            if (button == null) return;
            EventSystem.sSelected = button.gameObject;
            EventSystem.sPointerOver = true;
            // The listeners run at once with no check that the button can be interacted with,
            // unlike a click in Unity, which a Button ignores while it is not interactable.
            try { button.onClick.Invoke(); } catch (Exception e) { EngineLoop.Report(e); }
            EngineLoop.Frame();
            EventSystem.sPointerOver = false;
        }

        // The n-th visible component T (in scene order) on an object whose name, or path end, is name.
        static T Find<T>(string name, int n, TextWriter output, string what) where T : Behaviour
        {
            string[] path = name.Split('/');
            foreach (GameObject go in EngineLoop.SceneObjects(false))
            {
                if (!Matches(go.transform, path)) continue;
                foreach (Component c in go.mComponents)
                    if (c is T t && !c.mDestroyed && t.enabled && --n == 0) return t;
            }
            output.WriteLine("no visible " + what + ": " + name);
            return null;
        }

        static bool Matches(Transform t, string[] path)
        {
            for (int i = path.Length - 1; i >= 0; i--, t = t.parent)
                if (t == null || t.gameObject.name != path[i]) return false;
            return true;
        }

        static bool Visible(Behaviour b) => b != null && b.enabled && b.gameObject.activeInHierarchy;
        static bool IsPanel(GameObject go) => go.transform.parent != null && go.transform.parent.GetComponent<Canvas>() != null;

        // Each visible panel (an active child of a Canvas) with its texts, buttons, input fields and sliders, in scene order.
        static void Show(TextWriter output)
        {
            StringBuilder sb = new StringBuilder();
            foreach (GameObject go in EngineLoop.SceneObjects(false))
            {
                if (!IsPanel(go)) continue;
                sb.Append("== ").Append(go.name).Append('\n');
                foreach (Transform child in go.transform.mChildren.ToArray()) List(child.gameObject, sb);
            }
            output.Write(sb.ToString());
            output.Flush();
        }

        static void List(GameObject go, StringBuilder sb)
        {
            if (!go.activeInHierarchy || go.mDestroyed || IsPanel(go)) return;
            Button button = go.GetComponent<Button>();
            InputField field = go.GetComponent<InputField>();
            Slider slider = go.GetComponent<Slider>();
            Text text = go.GetComponent<Text>();
            if (Visible(button))
            {
                Text label = null;
                foreach (Text t in go.GetComponentsInChildren<Text>()) if (Visible(t)) { label = t; break; }
                sb.Append("  [").Append(go.name).Append(']');
                if (label != null) sb.Append(' ').Append(OneLine(label.text));
                sb.Append('\n');
                return;
            }
            if (Visible(field)) { sb.Append("  <").Append(go.name).Append("> ").Append(OneLine(field.text)).Append('\n'); return; }
            if (Visible(slider)) sb.Append("  {").Append(go.name).Append("} ").Append(slider.value.ToString(CultureInfo.InvariantCulture)).Append('\n');
            if (Visible(text)) sb.Append("  ").Append(go.name).Append(": ").Append(OneLine(text.text)).Append('\n');
            foreach (Transform child in go.transform.mChildren.ToArray()) List(child.gameObject, sb);
        }

        static string OneLine(string s) => (s ?? "").Replace("\r", "").Replace("\n", "\\n").TrimEnd();
    }
}
