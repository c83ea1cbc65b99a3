// Stand-in helper (not a Unity API): finds and calls Unity's by-name messages (Awake, Update, OnTriggerEnter, SendMessage targets) by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace StandIn
{
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>The most derived instance method of that name with argCount parameters (public or private), or null.</summary>
        internal static MethodInfo Find(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (cache.TryGetValue(key, out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(Flags))
                    if (mi.Name == name && mi.GetParameters().Length == argCount && !mi.IsGenericMethodDefinition) { m = mi; break; }
            cache[key] = m;
            return m;
        }

        /// <summary>Calls the message if the target has it; exceptions are logged and swallowed as Unity does. Returns whether a method was found.</summary>
        internal static bool Send(UnityEngine.Object target, string name, object arg = null, bool withArg = false)
        {
            MethodInfo m = withArg ? Find(target.GetType(), name, 1) : null;
            if (m != null && arg != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)) m = null;
            object[] args = m != null ? new[] { arg } : null;
            if (m == null) m = Find(target.GetType(), name, 0);
            if (m == null) return false;
            try
            {
                object r = m.Invoke(target, args);
                if (r is System.Collections.IEnumerator e && target is MonoBehaviour mb) Coroutines.Start(mb, e, null);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return true;
        }
    }
}
