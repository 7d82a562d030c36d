// Stand-in for the Java side of the Android build: native classes registered by their Java class name; calls are
// dispatched by method name to the methods of the same name, logged and recorded.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Native
{
    public abstract class NativeClass
    {
        readonly List<string> m_calls = new List<string>();

        public abstract string ClassName { get; }
        protected abstract string LogTag { get; }

        public int Count(string method)
        {
            int n = 0;
            foreach (var c in m_calls) if (c == method || c.StartsWith(method + " ")) n++;
            return n;
        }

        internal virtual void Update() { }

        internal object Dispatch(string method, object[] args)
        {
            args = args ?? new object[0];
            string line = method + (args.Length > 0 ? " " + string.Join(" ", Array.ConvertAll(args, a => Format(a))) : "");
            m_calls.Add(line);
            Debug.Log("[" + LogTag + "] " + line);
            var mi = GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (mi == null) throw new AndroidJavaException("java.lang.NoSuchMethodError: no method with name='" + method + "' in class " + ClassName);
            var ps = mi.GetParameters();
            var callArgs = new object[ps.Length];
            // Each argument is converted to its parameter type with Convert.ChangeType, so a call
            // whose argument types differ from the method's still runs wherever a conversion
            // exists. Unity builds the JNI signature from the argument types and throws
            // NoSuchMethodError for such a call.
            for (int i = 0; i < ps.Length; i++)
            {
                if (i == ps.Length - 1 && ps[i].IsDefined(typeof(ParamArrayAttribute), false))
                {
                    var et = ps[i].ParameterType.GetElementType();
                    var rest = Array.CreateInstance(et, Math.Max(0, args.Length - i));
                    for (int j = i; j < args.Length; j++) rest.SetValue(System.Convert.ChangeType(args[j], et), j - i);
                    callArgs[i] = rest;
                }
                else if (i < args.Length) callArgs[i] = args[i] is IConvertible ? System.Convert.ChangeType(args[i], ps[i].ParameterType) : args[i];
                else throw new AndroidJavaException("java.lang.NoSuchMethodError: wrong arguments for '" + method + "' in class " + ClassName);
            }
            return mi.Invoke(this, BindingFlags.DoNotWrapExceptions, null, callArgs, null);
        }

        internal virtual object GetField(string name)
        {
            throw new AndroidJavaException("java.lang.NoSuchFieldError: no field with name='" + name + "' in class " + ClassName);
        }

        static string Format(object a) { return a is bool b ? (b ? "true" : "false") : a?.ToString() ?? "null"; }

        internal static T Convert<T>(object value)
        {
            if (value == null) return default(T);
            if (value is T t) return t;
            return (T)System.Convert.ChangeType(value, typeof(T));
        }
    }

    public static class NativeServices
    {
        static readonly Dictionary<string, NativeClass> s_classes = new Dictionary<string, NativeClass>();

        static NativeServices() { Reset(); }

        // A fresh device: the default stand-ins with their state and call records cleared.
        public static void Reset()
        {
            s_classes.Clear();
            Register(new AdNetwork());
            Register(new RatingDialog());
            Register(new Leaderboard());
            Register(new Analytics());
            Register(new PushNotifications());
            Register(new UnityPlayer());
        }

        public static void Register(NativeClass nativeClass) { s_classes[nativeClass.ClassName] = nativeClass; }

        public static T Get<T>() where T : NativeClass
        {
            foreach (var c in s_classes.Values) if (c is T t) return t;
            return null;
        }

        internal static NativeClass Resolve(string className)
        {
            if (!s_classes.TryGetValue(className, out var c)) throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
            return c;
        }

        // Once a frame: native work that completes later (a video that has finished playing).
        internal static void Update()
        {
            foreach (var c in new List<NativeClass>(s_classes.Values)) c.Update();
        }

        // What the Java side's UnitySendMessage does.
        internal static void SendMessage(string objectName, string method, string message)
        {
            var go = GameObject.Find(objectName);
            if (go == null) { Debug.LogError("SendMessage: object " + objectName + " not found!"); return; }
            go.SendMessage(method, message);
        }
    }

    // "com.unity3d.player.UnityPlayer": currentActivity, whose runOnUiThread runs the runnable at once.
    public sealed class UnityPlayer : NativeClass
    {
        public override string ClassName { get { return "com.unity3d.player.UnityPlayer"; } }
        protected override string LogTag { get { return "player"; } }

        internal override object GetField(string name)
        {
            return name == "currentActivity" ? new AndroidJavaObject(new Activity()) : base.GetField(name);
        }

        sealed class Activity : NativeClass
        {
            public override string ClassName { get { return "android.app.Activity"; } }
            protected override string LogTag { get { return "activity"; } }
            public void runOnUiThread(AndroidJavaRunnable runnable) { runnable(); }
        }
    }
}
