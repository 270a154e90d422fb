// Stand-in for the Unity engine: GameObject (components, activation, tags, messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> mComponents = new List<Component>();
        [NonSerialized] internal bool mActiveSelf = true;
        [NonSerialized] internal bool mRootInScene;      // meaningful on roots: the object belongs to the scene
        [NonSerialized] Transform mTransform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, typeof(Transform), true) { }

        internal GameObject(string name, Type transformType, bool enterScene)
        {
            mName = name;
            mTransform = (Transform)Activator.CreateInstance(transformType, true);
            mTransform.mGameObject = this;
            mComponents.Add(mTransform);
            if (enterScene) EngineLoop.AddRoot(this);
        }

        public Transform transform => mTransform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted as a tag and any int as a layer in this stub, unlike Unity, which
        /// throws a UnityException for a tag that is not defined and logs an error for a layer
        /// outside 0 to 31.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public bool activeSelf => mActiveSelf;
        public bool activeInHierarchy => mActiveSelf && (mTransform.mParent == null || mTransform.mParent.gameObject.activeInHierarchy);
        internal bool InScene => mTransform.root.gameObject.mRootInScene && !mDestroyed;

        /// <summary>Activates or deactivates; OnEnable/OnDisable reach the scripts below, deactivation stops their coroutines.</summary>
        public void SetActive(bool value)
        {
            if (mActiveSelf == value) return;
            mActiveSelf = value;
            EngineLoop.Refresh(this);
        }

        /// <summary>A new component; in the scene, on an active object, a script gets Awake and OnEnable at once.</summary>
        public T AddComponent<T>() where T : Component
        {
            var c = (Component)Activator.CreateInstance(typeof(T), true);
            c.mGameObject = this;
            if (c is Transform t) { ReplaceTransform(t); return (T)c; }
            mComponents.Add(c);
            if (c is MonoBehaviour mb) EngineLoop.Refresh(this, mb);
            return (T)c;
        }

        /// <summary>A RectTransform (or other Transform kind) takes the place of the plain Transform.</summary>
        void ReplaceTransform(Transform t)
        {
            Transform old = mTransform;
            t.mLocalPosition = old.mLocalPosition; t.mLocalRotation = old.mLocalRotation; t.mLocalScale = old.mLocalScale;
            t.mParent = old.mParent;
            if (old.mParent != null) old.mParent.mChildren[old.mParent.mChildren.IndexOf(old)] = t;
            foreach (Transform ch in old.mChildren) { ch.mParent = t; t.mChildren.Add(ch); }
            mComponents[0] = t;
            mTransform = t;
            old.mDestroyed = true;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in mComponents) if (c is T t) return t;
            return default;
        }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.mComponents) if (c is T t) list.Add(t);
            foreach (Transform ch in go.mTransform.mChildren.ToArray()) Collect(ch.gameObject, includeInactive, list);
        }
        /// <summary>
        /// Inactive objects on the way up are searched too in this stub, unlike Unity, whose
        /// GetComponentInParent() without includeInactive skips components on inactive objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = mTransform; t != null; t = t.mParent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        /// <summary>Calls the method of that name (any access level) on every script of this object.</summary>
        public void SendMessage(string methodName)
        {
            bool received = false;
            foreach (Component c in mComponents.ToArray())
                if (c is MonoBehaviour mb && !mb.mDestroyed)
                    received |= EngineLoop.Message(mb, methodName, null, true);
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }
}
