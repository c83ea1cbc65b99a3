// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (Unity engine): lifecycle state, engine hooks, coroutines.
using System;
using System.Collections;
using StandIn;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal bool engAwoken, engOn, engStarted;

        internal override Object NameOwner => go;
        public GameObject gameObject => go;
        public Transform transform => go.transform_;
        public string tag { get => go.tag; set => go.tag = value; }

        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        /// <summary>
        /// The options argument is passed on, but GameObject.SendMessage here never reads it.
        /// </summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);

        // ---- hooks for the stand-in's built-in components ----
        internal virtual void EngineUpdate(float deltaTime) { }
        internal virtual void EngineFixedUpdate(float fixedDeltaTime) { }
        internal virtual void EngineOnEnable() { }
        internal virtual void EngineOnDisable() { }
        internal virtual void EngineOnDestroy() { }
        /// <summary>Own enabled flag (Behaviour.enabled; components with their own flag override it and call Refresh when it changes).</summary>
        internal virtual bool EngineEnabled => true;
        /// <summary>True while the component is active and enabled (OnEnable has run, OnDisable not yet).</summary>
        internal bool IsOn => engOn;

        /// <summary>Runs Awake / OnEnable / OnDisable as the object's active state and the enabled flag now require.</summary>
        internal void Refresh()
        {
            if (engDestroyed || engDying || go.engDying) return;
            bool mono = this is MonoBehaviour;
            if (!engAwoken && go.activeInHierarchy)
            {
                engAwoken = true;
                if (mono) Messages.Send(this, "Awake");
                if (engDestroyed || engDying) return;
            }
            bool should = go.activeInHierarchy && EngineEnabled;
            if (!go.activeInHierarchy && mono) Coroutines.StopAll((MonoBehaviour)this);
            if (should == engOn) return;
            engOn = should;
            if (engOn) { EngineOnEnable(); if (mono) Messages.Send(this, "OnEnable"); }
            else { if (mono) Messages.Send(this, "OnDisable"); EngineOnDisable(); }
        }

        internal void DestroyComponent()
        {
            if (engDestroyed || engDying) return;
            engDying = true;
            bool mono = this is MonoBehaviour;
            if (engOn) { engOn = false; if (mono) Messages.Send(this, "OnDisable"); EngineOnDisable(); }
            if (mono) Coroutines.StopAll((MonoBehaviour)this);
            if (engAwoken && mono) Messages.Send(this, "OnDestroy");
            EngineOnDestroy();
            engDestroyed = true;
            live.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        bool enabled_ = true;
        public bool enabled { get => enabled_; set { if (enabled_ == value) return; enabled_ = value; Refresh(); } }
        public bool isActiveAndEnabled => engOn;
        internal override bool EngineEnabled => enabled_;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine, null);
        public Coroutine StartCoroutine(string methodName)
        {
            var m = Messages.Find(GetType(), methodName, 0);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return Coroutines.Start(this, (IEnumerator)m.Invoke(this, null), methodName);
        }
        public void StopCoroutine(IEnumerator routine) => Coroutines.Stop(this, c => c.routine == routine);
        public void StopCoroutine(Coroutine routine) => Coroutines.Stop(this, c => c == routine);
        public void StopCoroutine(string methodName) => Coroutines.Stop(this, c => c.methodName == methodName);
        public void StopAllCoroutines() => Coroutines.StopAll(this);
    }
}
