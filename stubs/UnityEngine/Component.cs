// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (coroutines, Invoke).
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject mGameObject;

        public GameObject gameObject => mGameObject;
        public Transform transform => mGameObject.transform;
        public override string name { get => mGameObject.name; set => mGameObject.name = value; }
        /// <summary>
        /// In this stub an undefined tag is only compared as a string and gives false, whereas
        /// Unity reports that the tag is not defined.
        /// </summary>
        public bool CompareTag(string t) => mGameObject.tag == t;

        public T GetComponent<T>() => mGameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => mGameObject.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => mGameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => mGameObject.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => mGameObject.GetComponentsInChildren<T>(includeInactive);

        /// <summary>Per-frame work of engine components (Animator, AudioSource, ParticleSystem...), run by the loop after LateUpdate.</summary>
        internal virtual void EngineUpdate() { }
    }

    public class Behaviour : Component
    {
        bool mEnabled = true;
        public bool enabled
        {
            get => mEnabled;
            set
            {
                if (mEnabled == value) return;
                mEnabled = value;
                if (this is MonoBehaviour mb && mGameObject != null) EngineLoop.Refresh(mGameObject, mb);
            }
        }
        public bool isActiveAndEnabled => mEnabled && mGameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool mAwoken, mStarted, mLive;

        /// <summary>Runs the routine up to its first yield now; the loop resumes it later.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            EngineLoop.sCoroutines.Add(co);
            co.Step();
            return co;
        }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in EngineLoop.sCoroutines) if (co.mOwner == this && co.mRoutine == routine) co.mDone = true;
        }
        public void StopAllCoroutines()
        {
            foreach (Coroutine co in EngineLoop.sCoroutines) if (co.mOwner == this) co.mDone = true;
        }

        /// <summary>Calls the method of that name after time seconds of scaled time.</summary>
        public void Invoke(string methodName, float time) => EngineLoop.sInvokes.Add(new EngineLoop.PendingInvoke(this, methodName, Time.time + time));
        public void CancelInvoke(string methodName) => EngineLoop.sInvokes.RemoveAll(i => i.mOwner == this && i.mMethod == methodName);
    }
}
