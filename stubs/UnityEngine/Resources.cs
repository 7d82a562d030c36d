// Stand-in for UnityEngine.Resources, ScriptableObject and TextAsset: data assets from the Resources folder and blank
// placeholders for the missing art.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Engine.Call(so, "Awake");
            Engine.Call(so, "OnEnable");
            return so;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_bytes;

        internal TextAsset(byte[] bytes) { m_bytes = bytes; }

        public string text { get { return System.Text.Encoding.UTF8.GetString(m_bytes).TrimStart('\uFEFF'); } }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        internal static string s_root = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
        static readonly string[] s_textExtensions = { ".txt", ".json", ".csv", ".bytes", ".xml" };

        internal static void Reset() { s_cache.Clear(); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            if (s_cache.TryGetValue(key, out var cached) && cached != null) return cached;
            var asset = LoadNew(path, type);
            if (asset != null) s_cache[key] = asset;
            return asset;
        }

        static Object LoadNew(string path, Type type)
        {
            string file = FindFile(path);
            if (typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(ScriptableObject))
            {
                if (file == null) return null;
                var so = ScriptableObject.CreateInstance(type);
                so.name = Path.GetFileName(path);
                // The instance's fields are filled from a JSON text file under the Resources
                // folder, where Unity loads a serialized asset.
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so);
                return so;
            }
            if (type == typeof(TextAsset) || (type == typeof(Object) && file != null))
            {
                return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            }
            // Any concrete type other than TextAsset gets a blank object named after the path even
            // when no file exists, where Unity returns null for a missing asset.
            return Placeholder(type, Path.GetFileName(path));
        }

        static string FindFile(string path)
        {
            foreach (var ext in s_textExtensions)
            {
                string f = Path.Combine(s_root, path + ext);
                if (File.Exists(f)) return f;
            }
            return null;
        }

        // The art is missing: sprites, textures, materials and sounds are blank objects named after the path.
        static Object Placeholder(Type type, string name)
        {
            Object o;
            if (type == typeof(Sprite)) o = Sprite.Create(new Texture2D(100, 100) { name = name }, new Rect(0f, 0f, 100f, 100f), new Vector2(0.5f, 0.5f));
            else if (type == typeof(Texture2D) || type == typeof(Texture)) o = new Texture2D(100, 100);
            else if (type == typeof(Material)) o = new Material((Shader)null);
            else if (type == typeof(Object) || type.IsAbstract) return null;
            else o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }
    }
}
