// Stand-in for the Unity player loop: the world's objects, the lifecycle messages, the frame step and the host's registries.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<GameObject> s_pending = new List<GameObject>();
        static readonly List<MonoBehaviour> s_startQueue = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, Action> s_sceneBuilders = new Dictionary<string, Action>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static int s_suspend;
        static int s_assetDepth;
        static bool s_compact;

        public static void Reset()
        {
            foreach (var go in s_objects)
            {
                go.m_destroyed = true;
                foreach (var c in go.m_components) c.m_destroyed = true;
            }
            s_objects.Clear();
            s_behaviours.Clear();
            s_pending.Clear();
            s_startQueue.Clear();
            s_destroyQueue.Clear();
            s_sceneBuilders.Clear();
            s_suspend = s_assetDepth = 0;
            Coroutines.Reset();
            SceneManager.Reset();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reset();
            Resources.Reset();
            Native.NativeServices.Reset();
            Physics2D.Reset();
            EventSystems.EventSystem.current = null;
        }

        public static void SetPaths(string dataDir, string streamingAssetsDir, string resourcesDir)
        {
            Application.s_persistentDataPath = dataDir;
            Application.s_streamingAssetsPath = streamingAssetsDir;
            Resources.s_root = resourcesDir;
            PlayerPrefs.Reset();
        }

        public static void RegisterScene(string name, Action build) { s_sceneBuilders[name] = build; }
        internal static Action SceneBuilder(string name) { s_sceneBuilders.TryGetValue(name, out var b); return b; }
        /// <summary>
        /// The build index is the key's place in the dictionary's key order, not the build settings
        /// Unity reads it from.
        /// </summary>
        internal static int SceneBuildIndex(string name)
        {
            int i = 0;
            foreach (var k in s_sceneBuilders.Keys) { if (k == name) return i; i++; }
            return -1;
        }

        public static GameObject MakePrefab(Func<GameObject> build)
        {
            s_assetDepth++;
            try { return Build(build); }
            finally { s_assetDepth--; }
        }

        // Runs a builder with Awake/OnEnable held back, then sends them in creation order.
        internal static T Build<T>(Func<T> build)
        {
            // While this count is above zero, Awake and OnEnable wait; Unity calls them as soon as
            // AddComponent or Instantiate makes the object.
            s_suspend++;
            try { return build(); }
            finally { if (--s_suspend == 0) ProcessPending(); }
        }

        public static void Step(float dt)
        {
            Time.BeginFrame(dt);
            Input.BeginFrame();
            SceneManager.ProcessOperations();
            Canvas.PlaceAll();
            RunStarts();
            float frameDelta = Time.deltaTime;
            while (Time.s_fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                Time.s_fixedTime += Time.fixedDeltaTime;
                Time.s_inFixed = true;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate", true);
                if (Physics2D.autoSimulation) Physics2D.Simulate(Time.fixedDeltaTime);
                Coroutines.ResumeFixed();
                Time.s_inFixed = false;
            }
            Time.deltaTime = frameDelta;
            RunStarts();
            Native.NativeServices.Update();
            Broadcast("Update", true);
            Coroutines.ResumeFrame();
            Broadcast("LateUpdate", true);
            ProcessDestroys();
            UI.LayoutRebuilder.RunPendingRebuilds();
            Coroutines.ResumeEndOfFrame();
            ProcessDestroys();
        }

        // The app leaving: focus lost and paused, then OnApplicationQuit; the prefs are saved and every object is destroyed.
        public static void Quit()
        {
            Focus(false);
            Broadcast("OnApplicationQuit", false);
            PlayerPrefs.Save();
            foreach (var go in s_objects.ToArray()) if (!go.m_destroyed && go.transform.m_parent == null) DestroyGameObject(go);
        }

        // The app losing (false) or regaining (true) the focus, as on a phone going to the background and back.
        public static void Focus(bool hasFocus)
        {
            Broadcast("OnApplicationFocus", false, hasFocus);
            Broadcast("OnApplicationPause", false, !hasFocus);
        }

        public static IEnumerable<GameObject> RootObjects()
        {
            foreach (var go in s_objects.ToArray())
            {
                if (!go.m_destroyed && go.transform.m_parent == null && go.m_scene != null && go.m_scene.isLoaded) yield return go;
            }
        }

        internal static int RootIndex(Transform t)
        {
            int i = 0;
            foreach (var go in s_objects)
            {
                if (go.transform == t) return i;
                if (!go.m_destroyed && go.transform.m_parent == null && go.m_scene == t.m_gameObject.m_scene) i++;
            }
            return i;
        }

        internal static void RegisterObject(GameObject go)
        {
            if (s_assetDepth > 0) { go.m_asset = true; return; }
            go.m_scene = SceneManager.SceneForNewObject();
            s_objects.Add(go);
            if (s_suspend > 0) Pend(go);
        }

        internal static void RegisterComponent(Component c)
        {
            if (c.m_gameObject.m_asset || !(c is MonoBehaviour mb)) return;
            s_behaviours.Add(mb);
        }

        static void Pend(GameObject go)
        {
            if (go.m_pending) return;
            go.m_pending = true;
            s_pending.Add(go);
        }

        static void ProcessPending()
        {
            while (s_pending.Count > 0)
            {
                var list = s_pending.ToArray();
                s_pending.Clear();
                foreach (var go in list) go.m_pending = false;
                foreach (var go in list)
                {
                    if (go.m_destroyed) continue;
                    foreach (var c in go.m_components.ToArray()) if (c is MonoBehaviour mb) RefreshBehaviour(mb, go);
                }
            }
        }

        // Brings the messages of a hierarchy in line with its activity (Awake, OnEnable, OnDisable).
        internal static void Refresh(GameObject go)
        {
            if (go.m_asset || go.m_destroyed) return;
            foreach (var c in go.m_components.ToArray()) if (c is MonoBehaviour mb) RefreshBehaviour(mb, go);
            if (s_suspend > 0) Pend(go);
            foreach (var t in go.transform.m_children.ToArray()) Refresh(t.m_gameObject);
        }

        internal static void RefreshBehaviour(MonoBehaviour mb, GameObject go)
        {
            if (go.m_asset || mb.m_destroyed) return;
            if (s_suspend > 0) { Pend(go); return; }
            if (!go.activeInHierarchy)
            {
                Coroutines.StopAll(mb);
                if (mb.m_enabledState) { mb.m_enabledState = false; Call(mb, "OnDisable", null); }
                return;
            }
            if (!mb.m_awoken)
            {
                mb.m_awoken = true;
                Call(mb, "Awake", null);
                if (mb.m_destroyed || !go.activeInHierarchy) return;
            }
            if (mb.m_enabled && !mb.m_enabledState)
            {
                mb.m_enabledState = true;
                Call(mb, "OnEnable", null);
                if (!mb.m_started && !mb.m_startQueued) { mb.m_startQueued = true; s_startQueue.Add(mb); }
            }
            else if (!mb.m_enabled && mb.m_enabledState)
            {
                mb.m_enabledState = false;
                Call(mb, "OnDisable", null);
            }
        }

        static void RunStarts()
        {
            while (s_startQueue.Count > 0)
            {
                var list = s_startQueue.ToArray();
                s_startQueue.Clear();
                foreach (var mb in list)
                {
                    mb.m_startQueued = false;
                    if (mb.m_destroyed || mb.m_started || !mb.m_enabledState) continue;
                    mb.m_started = true;
                    if (Call(mb, "Start", null) is System.Collections.IEnumerator routine) mb.StartCoroutine(routine);
                }
            }
        }

        static void Broadcast(string message, bool started, object arg = null)
        {
            foreach (var mb in s_behaviours.ToArray())
            {
                if (mb.m_destroyed || !mb.m_awoken || (started && (!mb.m_started || !mb.m_enabledState))) continue;
                if (Method(mb.GetType(), message) != null) Call(mb, message, arg);
            }
        }

        // Engine messages to the enabled behaviours of one object (transform and rect changes).
        internal static void Notify(GameObject go, string message)
        {
            if (go.m_asset) return;
            foreach (var c in go.m_components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.m_enabledState && Method(mb.GetType(), message) != null) Call(mb, message, null);
            }
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (!s_methods.TryGetValue(type, out var map)) s_methods[type] = map = new Dictionary<string, MethodInfo>();
            if (map.TryGetValue(name, out var mi)) return mi;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; mi == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(flags))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) { mi = m; break; }
                }
            }
            return map[name] = mi;
        }

        internal static object Call(Object mb, string name, object arg = null)
        {
            var mi = Method(mb.GetType(), name);
            if (mi == null) return null;
            try
            {
                return mi.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, mi.GetParameters().Length == 1 ? new[] { arg } : null, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e, mb);
                return null;
            }
        }

        internal static bool SendMessage(MonoBehaviour mb, string name, object arg)
        {
            if (Method(mb.GetType(), name) == null) return false;
            Call(mb, name, arg);
            return true;
        }

        internal static void QueueDestroy(Object obj, float time)
        {
            s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, time));
        }

        static void ProcessDestroys()
        {
            if (s_destroyQueue.Count > 0)
            {
                var due = new List<Object>();
                s_destroyQueue.RemoveAll(e => { if (e.Value > Time.time) return false; due.Add(e.Key); return true; });
                foreach (var o in due) if (!o.m_destroyed) o.DestroyNow();
            }
            if (s_compact)
            {
                s_compact = false;
                s_objects.RemoveAll(o => o.m_destroyed);
                s_behaviours.RemoveAll(o => o.m_destroyed);
            }
        }

        internal static void DestroyGameObject(GameObject go)
        {
            var all = new List<GameObject>();
            Collect(go.transform, all);
            foreach (var g in all)
            {
                foreach (var c in g.m_components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.m_enabledState) { mb.m_enabledState = false; Call(mb, "OnDisable", null); }
                }
            }
            foreach (var g in all)
            {
                foreach (var c in g.m_components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.m_awoken && !mb.m_destroyed) Call(mb, "OnDestroy", null);
                }
            }
            var parent = go.transform.m_parent;
            if (parent != null)
            {
                parent.m_children.Remove(go.transform);
                go.transform.m_parent = null;
            }
            foreach (var g in all)
            {
                g.m_destroyed = true;
                foreach (var c in g.m_components)
                {
                    c.m_destroyed = true;
                    if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
                }
            }
            s_compact = true;
            if (parent != null) Notify(parent.m_gameObject, "OnTransformChildrenChanged");
        }

        static void Collect(Transform t, List<GameObject> all)
        {
            all.Add(t.m_gameObject);
            foreach (var c in t.m_children) Collect(c, all);
        }

        internal static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.m_enabledState) { mb.m_enabledState = false; Call(mb, "OnDisable", null); }
                if (mb.m_awoken) Call(mb, "OnDestroy", null);
                Coroutines.StopAll(mb);
                s_compact = true;
            }
            c.m_destroyed = true;
            c.m_gameObject.RemoveComponent(c);
        }
    }
}
