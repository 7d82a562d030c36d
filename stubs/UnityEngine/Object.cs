// Stand-in for UnityEngine.Object: identity, "destroyed equals null", Instantiate, Destroy and the Find functions.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum HideFlags { HideInHierarchy = 1 }

    public class Object
    {
        static int s_nextId;

        internal readonly int m_instanceId = ++s_nextId;
        internal bool m_destroyed;
        string m_name = "";

        public string name { get { return GetName(); } set { SetName(value); } }
        public HideFlags hideFlags { get; set; }

        internal virtual string GetName() { return m_name; }
        internal virtual void SetName(string value) { m_name = value ?? ""; }

        public int GetInstanceID() { return m_instanceId; }

        public override string ToString() { return this == null ? "null" : name + " (" + GetType().FullName + ")"; }
        public override int GetHashCode() { return m_instanceId; }
        public override bool Equals(object other)
        {
            return (other == null || other is Object) && Compare(this, other as Object);
        }

        static bool Compare(Object a, Object b)
        {
            bool an = ReferenceEquals(a, null), bn = ReferenceEquals(b, null);
            if (an && bn) return true;
            if (bn) return a.m_destroyed;
            if (an) return b.m_destroyed;
            return a.m_instanceId == b.m_instanceId;
        }

        public static bool operator ==(Object a, Object b) { return Compare(a, b); }
        public static bool operator !=(Object a, Object b) { return !Compare(a, b); }
        public static implicit operator bool(Object o) { return !Compare(o, null); }

        // Removes the object now (components, game objects, assets); overridden per kind.
        internal virtual void DestroyNow() { m_destroyed = true; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null) || obj.m_destroyed) return;
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
            Engine.QueueDestroy(obj, Time.time + t);
        }

        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            // allowDestroyingAssets is ignored in this stub, so an asset is removed at once like
            // any other object. Unity refuses to destroy an asset unless that argument is true,
            // and logs an error.
            if (ReferenceEquals(obj, null) || obj.m_destroyed) return;
            obj.DestroyNow();
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.SetScene(SceneManagement.SceneManager.DontDestroyScene);
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, false, null, null); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Cloner.Clone(original, parent, worldPositionStays, null, null);
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var o in Find(typeof(T), false, false)) list.Add((T)o);
            return list.ToArray();
        }
        public static Object FindObjectOfType(Type type) { return FindObjectOfType(type, false); }
        public static Object FindObjectOfType(Type type, bool includeInactive)
        {
            foreach (var o in Find(type, includeInactive, true)) return o;
            return null;
        }
        public static Object[] FindObjectsOfType(Type type) { return FindObjectsOfType(type, false); }
        public static Object[] FindObjectsOfType(Type type, bool includeInactive) { return Find(type, includeInactive, false).ToArray(); }

        static List<Object> Find(Type type, bool includeInactive, bool first)
        {
            var result = new List<Object>();
            foreach (var go in Engine.s_objects)
            {
                if (go.m_destroyed || !(includeInactive || go.activeInHierarchy)) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) result.Add(go);
                foreach (var c in go.m_components)
                {
                    if (type.IsInstanceOfType(c) && !c.m_destroyed) result.Add(c);
                }
                if (first && result.Count > 0) break;
            }
            return result;
        }
    }
}
