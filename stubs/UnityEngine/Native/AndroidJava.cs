// Stand-in for the engine's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaRunnable): calls go to the
// native-side stand-ins registered in NativeServices under the Java class name.
using System;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public class AndroidJavaObject : IDisposable
    {
        readonly string m_className;
        readonly Native.NativeClass m_object;

        // A class is looked up at each call, so one the game keeps reaches the stand-in of a fresh device (Engine.Reset).
        Native.NativeClass m_class { get { return m_object ?? Native.NativeServices.Resolve(m_className); } }

        public AndroidJavaObject(string className, params object[] args) { m_className = className; Native.NativeServices.Resolve(className); }
        internal AndroidJavaObject(Native.NativeClass nativeClass) { m_object = nativeClass; }

        public void Call(string methodName, params object[] args) { m_class.Dispatch(methodName, args); }
        public void CallStatic(string methodName, params object[] args) { m_class.Dispatch(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return Native.NativeClass.Convert<T>(m_class.Dispatch(methodName, args)); }
        public T GetStatic<T>(string fieldName) { return Native.NativeClass.Convert<T>(m_class.GetField(fieldName)); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
