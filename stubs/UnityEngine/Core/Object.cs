// Stand-in for UnityEngine.Object and ScriptableObject (Unity engine): destroyed objects equal null; Instantiate, Destroy, Find.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>Every live scene object (GameObjects and components), in creation order.</summary>
        internal static readonly List<Object> live = new List<Object>();
        internal bool engDestroyed, engDying;
        string name_ = "";

        internal virtual Object NameOwner => this;
        public string name { get => NameOwner.name_; set => NameOwner.name_ = value; }

        /// <summary>Every live component/object of type T, active or not (stand-in code only).</summary>
        internal static IEnumerable<T> AllLive<T>()
        {
            foreach (Object o in live.ToArray())
                if (!o.engDestroyed && o is T t) yield return t;
        }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.engDestroyed;
        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            return xn || yn ? xn && yn : ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object exists) => !IsNull(exists);
        public override bool Equals(object other) => (other == null || other is Object) && this == (Object)other;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        // ---- Instantiate ----
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, null, false, position, rotation);

        // ---- Destroy ----
        /// <summary>Destroys the object at the end of the current frame (it stays non-null until then).</summary>
        public static void Destroy(Object obj) { if (!IsNull(obj)) EngineLoop.pendingDestroy.Add(obj); }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) DestroyNow(obj); }

        internal static void DestroyNow(Object obj)
        {
            if (IsNull(obj)) return;
            if (obj is GameObject go) go.DestroyTree(true);
            else if (obj is Component c)
            {
                if (c is Transform) { Debug.LogError("Can't destroy Transform component of '" + c.name + "'."); return; }
                c.DestroyComponent();
                c.gameObject.components.Remove(c);
            }
            else obj.engDestroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // A child object here makes its whole root hierarchy survive scene loads, whereas
            // Unity warns that DontDestroyOnLoad only works for root GameObjects or components on
            // root GameObjects.
            if (go != null) go.transform.root.gameObject.dontDestroy = true;
        }

        // ---- Find ----
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (T t in FindObjectsOfType<T>()) return t;
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var r = new List<T>();
            foreach (T t in AllLive<T>())
            {
                GameObject go = t as GameObject ?? (t as Component)?.gameObject;
                if (go == null || go.activeInHierarchy) r.Add(t);
            }
            return r.ToArray();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            Messages.Send(so, "Awake");
            Messages.Send(so, "OnEnable");
            return so;
        }
    }
}
