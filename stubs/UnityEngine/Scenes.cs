// Stand-in for UnityEngine.SceneManagement: scenes are built by the builders the host registered (Engine.RegisterScene).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    internal sealed class SceneData
    {
        static int s_nextHandle;
        internal readonly int handle = ++s_nextHandle;
        internal string name;
        internal int buildIndex = -1;
        internal bool isLoaded;
    }

    public struct Scene : IEquatable<Scene>
    {
        internal readonly SceneData m_data;

        internal Scene(SceneData data) { m_data = data; }

        public string name { get { return m_data?.name; } }
        public bool isLoaded { get { return m_data != null && m_data.isLoaded; } }
        public int handle { get { return m_data?.handle ?? 0; } }

        public GameObject[] GetRootGameObjects()
        {
            var list = new List<GameObject>();
            foreach (var go in Engine.s_objects)
            {
                if (!go.m_destroyed && go.m_scene == m_data && go.transform.parent == null) list.Add(go);
            }
            return list.ToArray();
        }

        public bool Equals(Scene o) { return m_data == o.m_data; }
        public override bool Equals(object o) { return o is Scene s && Equals(s); }
        public override int GetHashCode() { return handle; }
    }

    public static class SceneManager
    {
        sealed class Operation
        {
            public string name;
            public LoadSceneMode mode;
            public SceneData unload;
            public AsyncOperation op;
        }

        static readonly List<SceneData> s_loaded = new List<SceneData>();
        static readonly List<Operation> s_operations = new List<Operation>();
        static SceneData s_active;
        static SceneData s_building;
        static SceneData s_dontDestroy;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;

        internal static SceneData DontDestroyScene
        {
            get { return s_dontDestroy ?? (s_dontDestroy = new SceneData { name = "DontDestroyOnLoad", isLoaded = true }); }
        }

        internal static void Reset()
        {
            s_loaded.Clear();
            s_operations.Clear();
            s_active = s_building = s_dontDestroy = null;
            sceneLoaded = null;
            sceneUnloaded = null;
        }

        // Objects made by a scene builder belong to that scene, others to the active one.
        internal static SceneData SceneForNewObject()
        {
            if (s_building != null) return s_building;
            if (s_active == null)
            {
                s_active = new SceneData { name = "Untitled", isLoaded = true };
                s_loaded.Add(s_active);
            }
            return s_active;
        }

        public static int sceneCount { get { return s_loaded.Count; } }
        public static Scene GetSceneAt(int index) { return new Scene(s_loaded[index]); }
        public static Scene GetSceneByName(string name)
        {
            foreach (var s in s_loaded) if (s.name == name) return new Scene(s);
            return default(Scene);
        }

        // Loading takes place at the start of the next frame, as in the engine.
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadSceneAsync(sceneName, mode); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (Engine.SceneBuilder(sceneName) == null)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            var o = new Operation { name = sceneName, mode = mode, op = new AsyncOperation() };
            s_operations.Add(o);
            return o.op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.isLoaded || s_loaded.Count <= 1) return null;
            var o = new Operation { unload = scene.m_data, op = new AsyncOperation() };
            s_operations.Add(o);
            return o.op;
        }

        internal static void ProcessOperations()
        {
            while (s_operations.Count > 0)
            {
                var o = s_operations[0];
                if (o.unload == null && !o.op.allowSceneActivation) { o.op.progress = 0.9f; return; }
                s_operations.RemoveAt(0);
                if (o.unload != null) Unload(o.unload);
                else Load(o.name, o.mode);
                o.op.Complete();
            }
        }

        static void Unload(SceneData scene)
        {
            if (!s_loaded.Contains(scene)) return;
            foreach (var go in new Scene(scene).GetRootGameObjects()) Object.DestroyImmediate(go);
            scene.isLoaded = false;
            s_loaded.Remove(scene);
            if (s_active == scene) s_active = s_loaded.Count > 0 ? s_loaded[0] : null;
            sceneUnloaded?.Invoke(new Scene(scene));
        }

        static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var s in s_loaded.ToArray())
                {
                    s_loaded.Remove(s);
                    foreach (var go in new Scene(s).GetRootGameObjects()) Object.DestroyImmediate(go);
                    s.isLoaded = false;
                    sceneUnloaded?.Invoke(new Scene(s));
                }
                s_active = null;
            }
            var data = new SceneData { name = name, buildIndex = Engine.SceneBuildIndex(name), isLoaded = true };
            s_loaded.Add(data);
            if (s_active == null) s_active = data;
            Engine.Build<object>(() =>
            {
                s_building = data;
                try { Engine.SceneBuilder(name)(); }
                finally { s_building = null; }
                return null;
            });
            if (mode == LoadSceneMode.Single) Time.LevelLoaded();
            sceneLoaded?.Invoke(new Scene(data), mode);
        }
    }
}
