// Stand-in for the engine's Instantiate: clones a hierarchy and copies serialized fields, remapping internal references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

        // The fields the engine serializes: public or [SerializeField], not static, readonly, const or [NonSerialized],
        // of a serializable type; the stand-in's own built-in components keep all their fields.
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (s_fields.TryGetValue(type, out var cached)) return cached;
            var list = new List<FieldInfo>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
                && t != typeof(Component) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
            {
                bool builtin = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(flags))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!builtin && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    // Auto-property backing fields of project types are skipped here even when
                    // marked [field: SerializeField], which Unity serializes.
                    if (f.Name.EndsWith("k__BackingField") && !builtin) continue;
                    if (IsSerializable(f.FieldType, 0)) list.Add(f);
                }
            }
            return s_fields[type] = list.ToArray();
        }

        internal static bool IsSerializable(Type t, int depth)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(UnityEventBase).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && depth == 0 && IsSerializable(t.GetElementType(), 1);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return depth == 0 && IsSerializable(t.GetGenericArguments()[0], 1);
            if (t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t) || t.IsGenericType) return false;
            if (t.Namespace == "UnityEngine" && t.IsValueType) return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && t.Namespace != "System" && !t.FullName.StartsWith("System.");
        }

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                copy.name = so.name + "(Clone)";
                var map = new Dictionary<Object, Object> { { so, copy } };
                CopyFields(so, copy, map);
                return copy;
            }
            var sourceGo = original as GameObject ?? ((Component)original).gameObject;
            return Engine.Build(() =>
            {
                var map = new Dictionary<Object, Object>();
                var rootClone = CloneTree(sourceGo, map);
                rootClone.name = sourceGo.name + "(Clone)";
                foreach (var pair in map)
                {
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
                }
                var tr = rootClone.transform;
                if (position.HasValue)
                {
                    tr.SetParent(parent, false);
                    tr.position = position.Value;
                    tr.rotation = rotation.Value;
                }
                else tr.SetParent(parent, worldPositionStays);
                return map[original];
            });
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            bool rect = src.transform is RectTransform;
            var go = rect ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            go.m_activeSelf = src.m_activeSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            var srcTr = src.transform;
            map[srcTr] = go.transform;
            foreach (var c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_gameObject = go;
                go.m_components.Add(copy);
                Engine.RegisterComponent(copy);
                if (c is Behaviour b) ((Behaviour)copy).m_enabled = b.m_enabled;
                map[c] = copy;
            }
            var p = srcTr.m_parent;
            srcTr.m_parent = null;
            srcTr.CopyTo(go.transform);
            srcTr.m_parent = p;
            go.transform.m_parent = null;
            go.transform.m_children.Clear();
            foreach (var child in srcTr.m_children)
            {
                var cc = CloneTree(child.m_gameObject, map);
                cc.transform.m_parent = go.transform;
                go.transform.m_children.Add(cc.transform);
            }
            return go;
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, 0));
        }

        static object CopyValue(object v, Type type, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            // Structs are copied whole here, including fields Unity would not serialize. Object
            // references inside them are not remapped to the clone, unlike in Unity's Instantiate.
            if (v is string || type.IsValueType) return v;
            if (v is UnityEventBase ev)
            {
                var copy = (UnityEventBase)Activator.CreateInstance(v.GetType(), true);
                ev.CopyPersistentTo(copy, x => x != null && map.TryGetValue(x, out var r) ? r : x);
                return copy;
            }
            if (v is Array arr)
            {
                var et = type.GetElementType() ?? v.GetType().GetElementType();
                var copy = Array.CreateInstance(et, arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), et, map, depth), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                var et = v.GetType().GetGenericArguments()[0];
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (var e in list) copy.Add(CopyValue(e, et, map, depth));
                return copy;
            }
            if (depth >= 10) return null;
            var obj = Activator.CreateInstance(v.GetType(), true);
            foreach (var f in SerializedFields(v.GetType())) f.SetValue(obj, CopyValue(f.GetValue(v), f.FieldType, map, depth + 1));
            return obj;
        }
    }
}
