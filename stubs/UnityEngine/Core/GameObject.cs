// Stand-in for UnityEngine.GameObject (Unity engine): components, activation with the lifecycle messages, tag, layer, SendMessage.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transform_;
        internal bool activeSelf_ = true, dontDestroy, isPrefab;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            live.Add(this);
            Attach(new Transform());
        }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform => transform_;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted here; Unity throws for a tag that is not defined in the project's
        /// tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored here; Unity logs an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf => activeSelf_;
        public bool activeInHierarchy => !isPrefab && ActiveInTree && (transform_.parent_ == null || transform_.parent_.gameObject.activeInHierarchy);
        // component queries see a prefab asset's active objects, as Unity's do; messages don't
        bool ActiveInTree => activeSelf_ && !engDestroyed && (transform_.parent_ == null || transform_.parent_.gameObject.ActiveInTree);

        public void SetActive(bool value)
        {
            if (activeSelf_ == value) return;
            activeSelf_ = value;
            RefreshTree();
        }

        /// <summary>Brings every component below (and on) this object in line with its active/enabled state.</summary>
        internal void RefreshTree()
        {
            foreach (Component c in components.ToArray()) c.Refresh();
            foreach (Transform t in transform_.children.ToArray()) t.gameObject.RefreshTree();
        }

        // ---- components ----
        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            live.Add(c);
            if (c is Transform t) transform_ = t;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            Component c = AddComponentRaw(componentType, true);
            c.Refresh();
            return c;
        }

        /// <summary>Adds without lifecycle calls; RequireComponent is honoured when requested.</summary>
        internal Component AddComponentRaw(Type type, bool require)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (transform_.GetType() == type) return transform_;
                return ReplaceTransform((Transform)Activator.CreateInstance(type, true));
            }
            if (require)
                foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                    if (r.m_Type0 != null && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            return c;
        }

        Transform ReplaceTransform(Transform n)
        {
            Transform old = transform_;
            n.lp = old.lp; n.lr = old.lr; n.ls = old.ls; n.parent_ = old.parent_;
            n.children.AddRange(old.children);
            foreach (Transform ch in n.children) ch.parent_ = n;
            if (old.parent_ != null) old.parent_.children[old.parent_.children.IndexOf(old)] = n;
            n.go = this;
            components[components.IndexOf(old)] = n;
            transform_ = n;
            live.Add(n);
            live.Remove(old);
            old.engDestroyed = true;
            return n;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (!c.engDestroyed && c is T t) return t;
            return default(T);
        }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (!c.engDestroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var r = new List<T>();
            foreach (Component c in components) if (!c.engDestroyed && c is T t) r.Add(t);
            return r.ToArray();
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (includeInactive || ActiveInTree)
            {
                T t = GetComponent<T>();
                if (t != null) return t;
            }
            foreach (Transform ch in transform_.children)
            {
                T t = ch.gameObject.GetComponentInChildren<T>(includeInactive);
                if (t != null) return t;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var r = new List<T>();
            Collect(r, includeInactive);
            return r.ToArray();
        }
        void Collect<T>(List<T> r, bool includeInactive)
        {
            if (!includeInactive && !ActiveInTree) return;
            r.AddRange(GetComponents<T>());
            foreach (Transform ch in transform_.children) ch.gameObject.Collect(r, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform_; t != null; t = t.parent_)
                if (t.gameObject.ActiveInTree)
                {
                    T c = t.gameObject.GetComponent<T>();
                    if (c != null) return c;
                }
            return default(T);
        }

        /// <summary>Calls the method on every MonoBehaviour of this object (public or private, by reflection).</summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // options is never read here, whereas in Unity DontRequireReceiver silences the error
            // for a message that no component receives.
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && !c.engDestroyed) Messages.Send(c, methodName, value, true);
        }

        public static GameObject Find(string name)
        {
            // Only whole names are compared here; Unity's Find also takes a path with '/' and then
            // searches by hierarchy.
            foreach (GameObject g in AllLive<GameObject>()) if (g.name == name && g.activeInHierarchy) return g;
            return null;
        }

        // ---- destruction ----
        internal void DestroyTree(bool detach)
        {
            if (engDestroyed || engDying) return;
            engDying = true;   // still non-null while its components get OnDisable/OnDestroy
            foreach (Component c in components.ToArray()) c.DestroyComponent();
            foreach (Transform ch in transform_.children.ToArray()) ch.gameObject.DestroyTree(false);
            if (detach && transform_.parent_ != null) transform_.parent_.children.Remove(transform_);
            engDestroyed = true;
            live.Remove(this);
        }
    }
}
