// Stand-in for the Unity engine: Object (names, destruction, Instantiate, FindObjectOfType), UnityException and HideInInspector.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool mDestroyed;
        internal string mName = "";

        public virtual string name { get => mName; set => mName = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.mDestroyed, bNull = b is null || b.mDestroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.mDestroyed;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && mDestroyed;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        /// <summary>Destroys the object at the end of the current frame.</summary>
        public static void Destroy(Object obj) => EngineLoop.DestroyLater(obj);
        public static void DestroyImmediate(Object obj) => EngineLoop.DestroyNow(obj);
        /// <summary>The game has one scene that is never unloaded, so every object already survives.</summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in EngineLoop.SceneObjects(false))
                foreach (Component c in go.mComponents)
                    if (type.IsInstanceOfType(c) && !c.mDestroyed) return c;
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (GameObject go in EngineLoop.SceneObjects(false))
                foreach (Component c in go.mComponents)
                    if (c is T t && !c.mDestroyed) list.Add(t);
            return list.ToArray();
        }

        // ---- Instantiate ----
        /// <summary>A copy in the scene (root, same pose) of the object's whole hierarchy; the copy of an active
        /// object gets Awake and OnEnable now and Start before its first Update.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(srcRoot, null, map);
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
            root.mName = srcRoot.name + "(Clone)";
            EngineLoop.AddRoot(root);
            EngineLoop.Refresh(root);
            return (T)(original is GameObject ? root : map[original]);
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(src.name, src.transform.GetType(), false);
            copy.mActiveSelf = src.mActiveSelf;
            copy.tag = src.tag;
            copy.layer = src.layer;
            map[src] = copy;
            map[src.transform] = copy.transform;
            Transform t = copy.transform, s = src.transform;
            t.mLocalPosition = s.mLocalPosition; t.mLocalRotation = s.mLocalRotation; t.mLocalScale = s.mLocalScale;
            if (parent != null) { t.mParent = parent; parent.mChildren.Add(t); }
            foreach (Component c in src.mComponents)
            {
                if (c is Transform || c.mDestroyed) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.mGameObject = copy;
                copy.mComponents.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in s.mChildren)
                if (!child.mDestroyed) CloneTree(child.gameObject, t, map);
            return copy;
        }

        static readonly MethodInfo CloneMethod = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static readonly Dictionary<Type, FieldInfo[]> sFields = new Dictionary<Type, FieldInfo[]>();

        static FieldInfo[] FieldsOf(Type type)
        {
            if (sFields.TryGetValue(type, out var found)) return found;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false)) list.Add(f);
            return sFields[type] = list.ToArray();
        }

        /// <summary>Copies every field; references into the copied hierarchy are repointed into the copy.</summary>
        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in FieldsOf(src.GetType()))
            {
                if (f.DeclaringType == typeof(Object) && f.Name == nameof(mName) && src is Component) continue;
                f.SetValue(dst, CopyValue(f.GetValue(src), map));
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : v;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is Type || t.IsPointer) return v;
            if (t.IsValueType)
            {
                if (Array.TrueForAll(FieldsOf(t), f => f.FieldType.IsPrimitive || f.FieldType.IsEnum)) return v;
                object boxed = CloneMethod.Invoke(v, null);
                CopyFields(v, boxed, map);
                return boxed;
            }
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Delegate d)
            {
                Delegate result = null;
                foreach (Delegate part in d.GetInvocationList())
                {
                    Delegate np = part.Target != null && map.TryGetValue(part.Target, out var target)
                        ? Delegate.CreateDelegate(part.GetType(), target, part.Method) : part;
                    result = Delegate.Combine(result, np);
                }
                return map[v] = result;
            }
            if (v is Array a)
            {
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (object item in (IList)v) nl.Add(CopyValue(item, map));
                return nl;
            }
            if (t.Assembly == typeof(Object).Assembly || t.IsDefined(typeof(SerializableAttribute), false))
            {
                object clone = CloneMethod.Invoke(v, null);
                map[v] = clone;
                CopyFields(v, clone, map);
                return clone;
            }
            // Any other reference type, such as a Dictionary, ends up shared by the original and
            // the copy in this stub, unlike Unity, which does not serialize such fields, so the
            // copy keeps its own initial value.
            return v;
        }
    }

    public class UnityException : Exception { }

    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
}
