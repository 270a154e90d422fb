// Stand-in for the Unity engine: Input (touches, mouse, keys, axes, gyro, acceleration), set by the Terminal and cleared frame by frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3 }
    public enum KeyCode { None = 0, Escape = 27 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        public Vector3 gravity { get; internal set; }
        public Vector3 rotationRate { get; internal set; }
    }

    public static class Input
    {
        static readonly List<Touch> sTouches = new List<Touch>();
        static readonly bool[] sMouse = new bool[3], sMouseDown = new bool[3], sMouseUp = new bool[3];
        static readonly HashSet<KeyCode> sKeysDown = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> sAxes = new Dictionary<string, float>();

        public static int touchCount => sTouches.Count;
        public static Touch[] touches => sTouches.ToArray();
        public static Touch GetTouch(int index) { return sTouches[index]; }
        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButtonDown(int button) => sMouseDown[button];
        public static bool GetMouseButtonUp(int button) => sMouseUp[button];
        public static bool GetKeyDown(KeyCode key) => sKeysDown.Contains(key);
        public static float GetAxis(string axisName) => sAxes.TryGetValue(axisName, out float v) ? v : 0f;
        public static Gyroscope gyro { get; } = new Gyroscope();
        public static Vector3 acceleration { get; internal set; }

        // A finger (and the left mouse button) goes down at a screen point; Release lifts it in a later frame.
        internal static void Press(Vector2 position)
        {
            sTouches.Clear();
            sTouches.Add(new Touch { fingerId = 0, position = position, deltaTime = EngineLoop.FrameTime, phase = TouchPhase.Began });
            mousePosition = new Vector3(position.x, position.y, 0f);
            sMouse[0] = sMouseDown[0] = true;
        }

        internal static void Release()
        {
            for (int i = 0; i < sTouches.Count; i++) { Touch t = sTouches[i]; t.phase = TouchPhase.Ended; sTouches[i] = t; }
            if (sMouse[0]) { sMouse[0] = false; sMouseUp[0] = true; }
        }

        // A key press is seen by GetKeyDown for one frame.
        internal static void PressKey(KeyCode key) { sKeysDown.Add(key); }

        // Axes hold their value until set again, as a stick or a held button does.
        internal static void SetAxis(string axisName, float value) { sAxes[axisName] = value; }

        internal static void SetGyro(Vector3 gravity, Vector3 rotationRate) { gyro.gravity = gravity; gyro.rotationRate = rotationRate; }

        // End of a frame: presses and releases were seen for one frame; ended touches go away.
        internal static void EndFrame()
        {
            sTouches.RemoveAll(t => t.phase == TouchPhase.Ended);
            for (int i = 0; i < sTouches.Count; i++) { Touch t = sTouches[i]; t.phase = TouchPhase.Stationary; sTouches[i] = t; }
            for (int i = 0; i < 3; i++) sMouseDown[i] = sMouseUp[i] = false;
            sKeysDown.Clear();
        }

        internal static void Reset()
        {
            sTouches.Clear();
            for (int i = 0; i < 3; i++) sMouse[i] = sMouseDown[i] = sMouseUp[i] = false;
            sKeysDown.Clear(); sAxes.Clear();
            mousePosition = Vector3.zero; acceleration = Vector3.zero;
            gyro.enabled = false; gyro.gravity = Vector3.zero; gyro.rotationRate = Vector3.zero;
            EventSystems.EventSystem.sPointerOver = false;
            EventSystems.EventSystem.sSelected = null;
        }
    }
}
