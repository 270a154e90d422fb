// Stand-in for the Unity engine: the player loop in simulated time (life cycle, coroutines, Invoke, destruction).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>
        /// Each frame moves the clock by exactly this simulated step, where Unity measures real
        /// elapsed time. At timeScale 1, Time.deltaTime is therefore always 1/30 s outside fixed
        /// steps, and unscaledDeltaTime is always this value.
        /// </summary>
        public const float FrameTime = 1f / 30f;
        public static bool Quitting { get; private set; }
        public static int ExceptionCount { get; private set; }

        internal static List<GameObject> SceneRoots = new List<GameObject>();
        internal static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> sInvokes = new List<PendingInvoke>();
        static readonly List<Object> sDestroys = new List<Object>();
        static bool sBuilding;
        internal static int sStamp;          // grows at every phase; a coroutine resumes in a phase begun after it yielded

        internal sealed class PendingInvoke
        {
            public MonoBehaviour mOwner; public string mMethod; public float mTime; public int mStamp;
            public PendingInvoke(MonoBehaviour owner, string method, float time)
            { mOwner = owner; mMethod = method; mTime = time; mStamp = sStamp; }
        }

        /// <summary>Runs build() with the life cycle held back, then Awake/OnEnable for the active scene in order.</summary>
        public static void LoadScene(Action build)
        {
            sBuilding = true;
            try { build(); }
            finally { sBuilding = false; }
            foreach (GameObject root in SceneRoots.ToArray()) Refresh(root);
        }

        /// <summary>A GameObject outside the scene: no life cycle, found by no scene query; Instantiate copies it in.</summary>
        public static GameObject NewPrefab(string name) => new GameObject(name, typeof(Transform), false);

        public static void Reset()
        {
            foreach (GameObject root in SceneRoots) MarkDestroyed(root);
            SceneRoots.Clear();
            sCoroutines.Clear();
            sInvokes.Clear();
            sDestroys.Clear();
            Time.ResetClock();
            Physics.ResetWorld();
            Quitting = false;
            ExceptionCount = 0;
            Input.Reset();
            PlayerPrefs.Reload();
        }

        public static void Wait(float seconds)
        {
            float end = Time.unscaledTime + seconds - FrameTime * 0.01f;
            while (Time.unscaledTime < end && !Quitting) Frame();
        }

        /// <summary>One frame: fixed steps with physics, Update, coroutines and Invokes, LateUpdate, engine components, end of frame, destruction.</summary>
        public static void Frame()
        {
            Time.BeginFrame();
            RunStarts();
            while (Time.NextFixedStep())
            {
                Send("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                ResumeCoroutines(c => c.mWait is WaitForFixedUpdate);
                Time.EndFixedStep();
            }
            RunStarts();
            Send("Update");
            ResumeCoroutines(c => c.Ready());
            RunInvokes();
            Send("LateUpdate");
            // In Unity's default update mode, Animators advance between Update and LateUpdate.
            // Here every engine component, Animators included, advances after LateUpdate.
            foreach (GameObject go in SceneObjects(false))
                foreach (Component c in go.mComponents.ToArray())
                    if (!(c is MonoBehaviour) && !c.mDestroyed && (!(c is Behaviour b) || b.enabled) && go.activeInHierarchy)
                        try { c.EngineUpdate(); } catch (Exception e) { Report(e); }
            ResumeCoroutines(c => c.mWait is WaitForEndOfFrame);
            RunDestroys();
            sCoroutines.RemoveAll(c => c.mDone);
            Input.EndFrame();
        }

        /// <summary>Sends a message (OnApplicationPause, OnApplicationQuit) to every script in the scene that has lived.</summary>
        internal static void SendToAll(string message, object argument)
        {
            foreach (GameObject go in SceneObjects(true))
                foreach (Component c in go.mComponents.ToArray())
                    if (c is MonoBehaviour mb && mb.mAwoken && !mb.mDestroyed) Message(mb, message, argument, false);
        }

        /// <summary>Sends OnApplicationQuit, then the loop stops.</summary>
        internal static void RequestQuit()
        {
            SendToAll("OnApplicationQuit", null);
            Quitting = true;
        }

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            ExceptionCount++;
            Debug.LogException(e);
        }

        // ---- scene ----
        internal static void AddRoot(GameObject go)
        {
            go.mRootInScene = true;
            if (!SceneRoots.Contains(go)) SceneRoots.Add(go);
        }

        /// <summary>Scene objects depth first in scene order (only active ones unless includeInactive).</summary>
        internal static List<GameObject> SceneObjects(bool includeInactive)
        {
            var list = new List<GameObject>();
            foreach (GameObject root in SceneRoots.ToArray()) Walk(root, includeInactive, list);
            return list;
        }
        static void Walk(GameObject go, bool includeInactive, List<GameObject> list)
        {
            if (go.mDestroyed || (!includeInactive && !go.mActiveSelf)) return;
            list.Add(go);
            foreach (Transform ch in go.transform.mChildren.ToArray()) Walk(ch.gameObject, includeInactive, list);
        }

        /// <summary>Brings the scripts of go and below (or only one script) in line with activation:
        /// Awake once, OnEnable/OnDisable on change; scripts that stop being active lose their coroutines.</summary>
        internal static void Refresh(GameObject go, MonoBehaviour only = null)
        {
            if (sBuilding || go.mDestroyed) return;
            foreach (Component c in go.mComponents.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.mDestroyed || (only != null && mb != only)) continue;
                bool active = go.activeInHierarchy && go.InScene;
                if (active && !mb.mAwoken) { mb.mAwoken = true; Message(mb, "Awake", null, false); }
                active = go.activeInHierarchy && go.InScene && !mb.mDestroyed;
                bool live = active && mb.enabled;
                if (live && !mb.mLive) { mb.mLive = true; Message(mb, "OnEnable", null, false); }
                else if (!live && mb.mLive) { mb.mLive = false; Message(mb, "OnDisable", null, false); }
                if (!active) foreach (Coroutine co in sCoroutines) if (co.mOwner == mb) co.mDone = true;
            }
            if (only != null) return;
            foreach (Transform ch in go.transform.mChildren.ToArray()) Refresh(ch.gameObject);
        }

        static List<MonoBehaviour> LiveScripts()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in SceneObjects(false))
                foreach (Component c in go.mComponents)
                    if (c is MonoBehaviour mb && mb.mLive) list.Add(mb);
            return list;
        }

        static void RunStarts()
        {
            sStamp++;
            foreach (MonoBehaviour mb in LiveScripts())
                if (!mb.mStarted && mb.mLive && !mb.mDestroyed) { mb.mStarted = true; Message(mb, "Start", null, false); }
        }

        static void Send(string message)
        {
            sStamp++;
            foreach (MonoBehaviour mb in LiveScripts())
            {
                if (!mb.mLive || mb.mDestroyed) continue;
                if (!mb.mStarted) { mb.mStarted = true; Message(mb, "Start", null, false); if (!mb.mLive || mb.mDestroyed) continue; }
                Message(mb, message, null, false);
            }
        }

        // ---- messages by name ----
        static readonly Dictionary<(Type, string, bool), MethodInfo> sMethods = new Dictionary<(Type, string, bool), MethodInfo>();

        /// <summary>The most derived method of that name, any access level, with one parameter (withArg) or none.</summary>
        internal static MethodInfo FindMethod(Type type, string name, bool withArg)
        {
            var key = (type, name, withArg);
            if (sMethods.TryGetValue(key, out var m)) return m;
            for (Type t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length == (withArg ? 1 : 0)) { m = mi; break; }
            return sMethods[key] = m;
        }

        /// <summary>Calls the message on the script; an exception is logged and counted. An IEnumerator result runs as a coroutine.</summary>
        internal static bool Message(MonoBehaviour mb, string name, object arg, bool argOptional)
        {
            Type t = mb.GetType();
            MethodInfo m = arg != null ? FindMethod(t, name, true) ?? FindMethod(t, name, false)
                : FindMethod(t, name, false) ?? (argOptional ? FindMethod(t, name, true) : null);
            if (m == null) return false;
            object[] args = m.GetParameters().Length == 1 ? new[] { arg } : null;
            try
            {
                if (m.Invoke(mb, args) is IEnumerator routine && mb.gameObject.activeInHierarchy) mb.StartCoroutine(routine);
            }
            catch (Exception e) { Report(e); }
            return true;
        }

        // ---- coroutines and invokes ----
        static void ResumeCoroutines(Predicate<Coroutine> due)
        {
            sStamp++;
            foreach (Coroutine co in sCoroutines.ToArray())
            {
                if (co.mDone) continue;
                if (co.mOwner.mDestroyed) { co.mDone = true; continue; }
                if (co.mStamp < sStamp && due(co)) co.Step();
            }
        }

        static void RunInvokes()
        {
            sStamp++;
            foreach (PendingInvoke inv in sInvokes.ToArray())
            {
                if (!sInvokes.Contains(inv) || inv.mStamp >= sStamp || Time.time < inv.mTime) continue;
                sInvokes.Remove(inv);
                if (inv.mOwner.mDestroyed) continue;
                var m = FindMethod(inv.mOwner.GetType(), inv.mMethod, false);
                if (m == null) { Debug.LogError("Trying to Invoke method: " + inv.mOwner.GetType().Name + "." + inv.mMethod + " couldn't be called."); continue; }
                try { m.Invoke(inv.mOwner, null); } catch (Exception e) { Report(e); }
            }
        }

        // ---- destruction ----
        internal static void DestroyLater(Object obj)
        {
            if (!(obj is null) && !obj.mDestroyed) sDestroys.Add(obj);
        }

        static void RunDestroys()
        {
            Object[] due = sDestroys.ToArray();
            sDestroys.Clear();
            foreach (Object obj in due) DestroyNow(obj);
        }

        /// <summary>OnDisable and OnDestroy reach the scripts, then the object (and all below) is gone.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.mDestroyed) return;
            if (obj is GameObject go)
            {
                Retire(go);
                Transform t = go.transform;
                if (t.mParent != null) t.mParent.mChildren.Remove(t); else SceneRoots.Remove(go);
                MarkDestroyed(go);
            }
            else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb) RetireScript(mb);
                c.gameObject.mComponents.Remove(c);
                c.mDestroyed = true;
            }
            else obj.mDestroyed = true;
        }

        static void Retire(GameObject go)
        {
            foreach (Component c in go.mComponents.ToArray()) if (c is MonoBehaviour mb) RetireScript(mb);
            foreach (Transform ch in go.transform.mChildren.ToArray()) Retire(ch.gameObject);
        }
        static void RetireScript(MonoBehaviour mb)
        {
            if (mb.mLive) { mb.mLive = false; Message(mb, "OnDisable", null, false); }
            if (mb.mAwoken) Message(mb, "OnDestroy", null, false);
            foreach (Coroutine co in sCoroutines) if (co.mOwner == mb) co.mDone = true;
            sInvokes.RemoveAll(i => i.mOwner == mb);
        }
        static void MarkDestroyed(GameObject go)
        {
            go.mDestroyed = true;
            foreach (Component c in go.mComponents) c.mDestroyed = true;
            foreach (Transform ch in go.transform.mChildren) MarkDestroyed(ch.gameObject);
        }
    }

    public static class Time
    {
        // The clock is kept in double so that thousands of frames add up without drift.
        static double sTime, sFixedTime, sUnscaledTime;
        static float sDeltaTime;
        static bool sInFixedStep;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float time => (float)exactTime;
        internal static double exactTime => sInFixedStep ? sFixedTime : sTime;
        public static float deltaTime => sInFixedStep ? fixedDeltaTime : sDeltaTime;
        public static float unscaledTime => (float)sUnscaledTime;
        internal static double exactUnscaledTime => sUnscaledTime;
        public static float unscaledDeltaTime => EngineLoop.FrameTime;
        public static int frameCount { get; private set; }

        internal static void ResetClock()
        {
            sTime = sFixedTime = sUnscaledTime = sDeltaTime = 0;
            timeScale = 1; fixedDeltaTime = 0.02f; frameCount = 0; sInFixedStep = false;
        }
        internal static void BeginFrame()
        {
            frameCount++;
            sUnscaledTime += EngineLoop.FrameTime;
            sDeltaTime = EngineLoop.FrameTime * timeScale;
            sTime += sDeltaTime;
        }
        internal static bool NextFixedStep()
        {
            // No Time.maximumDeltaTime limit applies here as it does in Unity, so every step owed
            // runs within the frame. At timeScale 1 a 1/30 s frame runs one or two 0.02 s steps:
            // at 0.0333 s one step runs (to 0.02), and at 0.0667 s two more run (to 0.04 and
            // 0.06).
            if (sFixedTime + fixedDeltaTime > sTime + 1e-5f) return false;
            sFixedTime += fixedDeltaTime;
            sInFixedStep = true;
            return true;
        }
        internal static void EndFixedStep() { sInFixedStep = false; }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float mSeconds;
        public WaitForSeconds(float seconds) { mSeconds = seconds; }
    }
    /// <summary>
    /// Unity's CustomYieldInstruction is itself an IEnumerator; this one is not, and the loop reads
    /// keepWaiting through Coroutine.Ready.
    /// </summary>
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly double mUntil;
        /// <summary>
        /// Unity counts real time here. This stub reads the simulated unscaled clock instead, which
        /// grows by FrameTime per frame and ignores timeScale.
        /// </summary>
        public WaitForSecondsRealtime(float time) { mUntil = Time.exactUnscaledTime + time; }
        public override bool keepWaiting => Time.exactUnscaledTime < mUntil - 1e-5;
    }

    /// <summary>A running coroutine; the loop resumes it when what it yielded is done.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour mOwner;
        internal readonly IEnumerator mRoutine;
        internal object mWait;
        internal double mUntil;
        internal int mStamp;
        internal bool mDone;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { mOwner = owner; mRoutine = routine; }

        internal bool Ready()
        {
            switch (mWait)
            {
                case WaitForEndOfFrame _: case WaitForFixedUpdate _: return false;
                case WaitForSeconds _: return Time.exactTime >= mUntil - 1e-5;
                case Coroutine inner: return inner.mDone;
                case CustomYieldInstruction custom: return !custom.keepWaiting;
                default: return true;
            }
        }

        internal void Step()
        {
            if (mDone) return;
            try
            {
                if (!mRoutine.MoveNext()) { mDone = true; return; }
            }
            catch (Exception e) { mDone = true; EngineLoop.Report(e); return; }
            if (mDone) return;
            mWait = mRoutine.Current;
            mStamp = EngineLoop.sStamp;
            if (mWait is WaitForSeconds w) mUntil = Time.exactTime + w.mSeconds;
            else if (mWait is IEnumerator nested) mWait = mOwner.StartCoroutine(nested);
        }
    }
}
