// Stand-in for UnityEngine.JsonUtility: the engine's serialization rules (public or [SerializeField] fields, no properties,
// enums as numbers, nested [Serializable] classes, lists and arrays, object references left out) over Newtonsoft.Json.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        sealed class FieldContractResolver : DefaultContractResolver
        {
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                var list = new List<JsonProperty>();
                foreach (var f in Cloner.SerializedFields(type))
                {
                    if (IsReference(f.FieldType)) continue;
                    var p = CreateProperty(f, memberSerialization);
                    p.Readable = p.Writable = true;
                    p.Ignored = false;
                    list.Add(p);
                }
                return list;
            }
        }

        static bool IsReference(Type t)
        {
            var e = t.IsArray ? t.GetElementType() : t.IsGenericType ? t.GetGenericArguments()[0] : t;
            return typeof(Object).IsAssignableFrom(e) || typeof(Events.UnityEventBase).IsAssignableFrom(t);
        }

        static readonly JsonSerializerSettings s_settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
        };

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, s_settings);
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            // Newtonsoft also accepts a top-level JSON array or a bare value and converts it to
            // type. Unity's JsonUtility throws an ArgumentException when the JSON is not an
            // object.
            return JsonConvert.DeserializeObject(json, type, s_settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json)) return;
            JsonConvert.PopulateObject(json, objectToOverwrite, s_settings);
        }
    }
}
