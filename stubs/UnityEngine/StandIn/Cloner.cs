// Stand-in helper (not a Unity API): Object.Instantiate's deep copy of a hierarchy with Unity's serialized-field rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    internal static class Cloner
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly engine = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                // an asset (ScriptableObject, Material, ...): fresh instance with its fields copied
                var map0 = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                Object copy = (Object)New(original.GetType());
                map0[original] = copy;
                CopyFields(original, copy, map0);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = Build(srcGo, map);
            root.name = srcGo.name + "(Clone)";
            var pairs = new List<KeyValuePair<object, object>>(map);
            foreach (var kv in pairs)
                if (kv.Key is Component sc && !(sc is Transform)) CopyFields(sc, kv.Value, map);

            Transform t = root.transform, st = srcGo.transform;
            if (parent != null) { t.parent_ = parent; parent.children.Add(t); }
            if (parent != null && !worldPositionStays) { t.lp = st.lp; t.lr = st.lr; t.ls = st.ls; }
            else { t.position = st.position; t.rotation = st.rotation; }
            if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }

            root.activeSelf_ = srcGo.activeSelf_;
            root.RefreshTree();
            return original is GameObject ? root : (Object)map[original];
        }

        /// <summary>Creates the clone objects (inactive root while building, so no message runs yet) and records original -> clone.</summary>
        static GameObject Build(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go.activeSelf_ = false;
            map[src] = go;
            foreach (Component c in src.components)
            {
                if (c.engDestroyed) continue;
                Component n = go.AddComponentRaw(c.GetType(), false);
                map[c] = n;
                if (c is Transform st)
                {
                    var nt = (Transform)n;
                    nt.lp = st.lp; nt.lr = st.lr; nt.ls = st.ls;
                    CopyFields(st, nt, map);
                }
            }
            foreach (Transform ch in src.transform.children)
            {
                if (ch.gameObject.engDestroyed) continue;
                GameObject cg = Build(ch.gameObject, map);
                cg.activeSelf_ = ch.gameObject.activeSelf_;
                cg.transform.parent_ = go.transform;
                go.transform.children.Add(cg.transform);
            }
            return go;
        }

        static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        static bool IsEngine(Type t) => t.Assembly == engine;

        /// <summary>The fields Instantiate copies: serialized ones for game types; all but engine bookkeeping for stand-in types.</summary>
        static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] r)) return r;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Transform) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!IsEngine(t) && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !Serializable(f.FieldType))) continue;
                    list.Add(f);
                }
            return fieldCache[type] = list.ToArray();
        }

        static bool Serializable(Type t)
        {
            // Jagged arrays and lists of lists pass this check because only the element type is
            // tested, whereas Unity does not serialize nested arrays or lists.
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsGenericType || t.IsAbstract || t == typeof(object)) return false;
            return IsEngine(t) || t.IsDefined(typeof(SerializableAttribute), false);
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(src.GetType())) f.SetValue(dst, Copy(f.GetValue(src), map));
        }

        static object Copy(object v, Dictionary<object, object> map)
        {
            // A null field stays null in the clone; Unity's serializer fills a null field of a
            // serializable plain class with a new default instance.
            if (v == null) return null;
            Type t = v.GetType();
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate) return v;
            // A plain class instance reached twice maps to one shared copy, built from its runtime
            // type; Unity's serializer, without SerializeReference, gives each field its own copy
            // of the field's declared type.
            if (map.TryGetValue(v, out object done) && !t.IsValueType) return done;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map), i);
                return na;
            }
            if (v is IList l && t.IsGenericType)
            {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (object e in l) nl.Add(Copy(e, map));
                return nl;
            }
            if (v is IDictionary d && t.IsGenericType)
            {
                var nd = (IDictionary)Activator.CreateInstance(t);
                map[v] = nd;
                foreach (DictionaryEntry e in d) nd[e.Key] = Copy(e.Value, map);
                return nd;
            }
            // Engine structs are copied whole, but those holding objects (Navigation's explicit targets) point into the clone too.
            if (t.IsValueType && IsEngine(t) && !Array.Exists(Fields(t), f => typeof(Object).IsAssignableFrom(f.FieldType))) return v;
            object n = t.IsValueType ? v : New(t);
            if (!t.IsValueType) map[v] = n;
            CopyFields(v, n, map);
            return n;
        }
    }
}
