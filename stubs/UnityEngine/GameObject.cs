// Stand-in for UnityEngine.GameObject: components, activity, tags, lookup and SendMessage.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Unity also has DontRequireReceiver = 1. Only RequireReceiver exists here, so SendMessage
    /// logs an error whenever no component takes the message.
    /// </summary>
    public enum SendMessageOptions { RequireReceiver = 0 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_asset;
        internal bool m_pending;
        internal SceneData m_scene;
        Transform m_transform;
        string m_tag = "Untagged";

        public GameObject(string name) : this(name, new Transform()) { }
        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform())
        {
            foreach (var t in components)
            {
                if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
            }
        }

        GameObject(string name, Transform transform)
        {
            this.name = name;
            Engine.RegisterObject(this);
            m_transform = transform;
            Attach(transform);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any int is kept here. Unity logs an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is taken as a tag here. Unity throws for a tag that is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get { return m_tag; } set { m_tag = value; } }
        public bool activeSelf { get { return m_activeSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                for (var t = m_transform; t != null; t = t.m_parent)
                {
                    if (!t.m_gameObject.m_activeSelf) return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Only compares the strings. Unity logs an error when the tag is not defined.
        /// </summary>
        public bool CompareTag(string tag) { return m_tag == tag; }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            m_activeSelf = value;
            Engine.Refresh(this);
        }

        internal void SetScene(SceneData scene)
        {
            m_scene = scene;
            foreach (var c in m_transform.m_children) c.m_gameObject.SetScene(scene);
        }

        void Attach(Component c)
        {
            c.m_gameObject = this;
            m_components.Add(c);
            Engine.RegisterComponent(c);
        }

        // Unity swaps the Transform for a RectTransform when one is added.
        RectTransform ReplaceWithRectTransform()
        {
            var rt = new RectTransform();
            rt.m_gameObject = this;
            m_transform.CopyTo(rt);
            m_components[0] = rt;
            m_transform = rt;
            return rt;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform)) return m_transform as RectTransform ?? ReplaceWithRectTransform();
            if (type == typeof(Transform)) return null;
            if (type.IsDefined(typeof(DisallowMultipleComponent), true) && GetComponent(type) != null)
            {
                Debug.LogWarning("Can't add component '" + type.Name + "' to " + name + " because such a component is already added.");
                return null;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour mb) Engine.RefreshBehaviour(mb, this);
            return c;
        }

        internal void RemoveComponent(Component c) { m_components.Remove(c); }

        public T GetComponent<T>()
        {
            foreach (var c in m_components) if (c is T t && !c.m_destroyed) return t;
            return default(T);
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in m_components) if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
            return null;
        }

        public T[] GetComponents<T>() { var l = new List<T>(); GetComponents(l); return l.ToArray(); }
        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (var c in m_components) if (c is T t && !c.m_destroyed) results.Add(t);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var l = new List<T>();
            Walk(m_transform, includeInactive, l, true);
            return l.Count > 0 ? l[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) { var l = new List<T>(); GetComponentsInChildren(includeInactive, l); return l.ToArray(); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); Walk(m_transform, includeInactive, results, false); }

        public T GetComponentInParent<T>() { return GetComponentInParent<T>(false); }
        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (var t = m_transform; t != null; t = t.m_parent)
            {
                if (!includeInactive && !t.m_gameObject.activeInHierarchy) continue;
                var c = t.m_gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        // The object called on is always searched; below it, inactive objects only with includeInactive.
        static bool Walk<T>(Transform t, bool includeInactive, List<T> results, bool first, bool self = true)
        {
            if (!self && !includeInactive && !t.m_gameObject.activeInHierarchy) return false;
            foreach (var c in t.m_gameObject.m_components)
            {
                if (c is T x && !c.m_destroyed) { results.Add(x); if (first) return true; }
            }
            foreach (var child in t.m_children)
            {
                if (Walk(child, includeInactive, results, first, false)) return true;
            }
            return false;
        }

        public static GameObject Find(string name)
        {
            bool path = name.IndexOf('/') >= 0;
            foreach (var go in Engine.s_objects)
            {
                if (go.m_destroyed || !go.activeInHierarchy) continue;
                if (path)
                {
                    if (go.m_transform.m_parent != null) continue;
                    var rest = name.TrimStart('/');
                    int i = rest.IndexOf('/');
                    if (i < 0) { if (go.name == rest) return go; continue; }
                    if (go.name != rest.Substring(0, i)) continue;
                    var t = go.m_transform.Find(rest.Substring(i + 1));
                    if (t != null && t.m_gameObject.activeInHierarchy) return t.m_gameObject;
                }
                else if (go.name == name) return go;
            }
            return null;
        }

        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var c in m_components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.m_destroyed) received |= Engine.SendMessage(mb, methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        internal override void DestroyNow() { Engine.DestroyGameObject(this); }
    }
}
