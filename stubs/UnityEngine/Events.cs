// Stand-in for UnityEngine.Events: UnityEvent with runtime listeners and persistent (scene-wired) calls, and UnityAction.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>
    /// Unity also defines EditorAndRuntime = 1, which this stub leaves out. A persistent call here
    /// is either Off or, by default, RuntimeOnly.
    /// </summary>
    public enum UnityEventCallState { Off = 0, RuntimeOnly = 2 }

    [Serializable]
    public abstract class UnityEventBase
    {
        // A call wired in the scene: target object, method, and an optional fixed argument.
        internal sealed class PersistentCall
        {
            public Object target;
            public MethodInfo method;
            public bool hasArgument;
            public object argument;
            public UnityEventCallState state = UnityEventCallState.RuntimeOnly;
        }

        internal List<PersistentCall> m_persistent = new List<PersistentCall>();
        readonly List<Delegate> m_runtime = new List<Delegate>();

        // What the scene editor does when a call is wired to a method of an object.
        public void AddPersistentListener(Object target, string methodName)
        {
            m_persistent.Add(new PersistentCall { target = target, method = FindMethod(target, methodName) });
        }

        static MethodInfo FindMethod(Object target, string methodName)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var mi = target.GetType().GetMethod(methodName, flags);
            if (mi == null) throw new ArgumentException("No method " + methodName + " on " + target.GetType().Name);
            return mi;
        }

        internal void CopyPersistentTo(UnityEventBase other, Func<Object, Object> remap)
        {
            other.m_persistent = new List<PersistentCall>();
            foreach (var p in m_persistent)
            {
                other.m_persistent.Add(new PersistentCall
                {
                    target = remap(p.target), method = p.method, hasArgument = p.hasArgument,
                    argument = p.argument is Object o ? remap(o) : p.argument, state = p.state
                });
            }
        }

        protected void AddCall(Delegate call) { if (call != null) m_runtime.Add(call); }

        protected Delegate[] InvokePersistent(object[] args)
        {
            foreach (var p in m_persistent.ToArray())
            {
                if (p.state == UnityEventCallState.Off || p.target == null) continue;
                int n = p.method.GetParameters().Length;
                object[] callArgs = n == 0 ? null : p.hasArgument ? new[] { p.argument } : args;
                p.method.Invoke(p.target, BindingFlags.DoNotWrapExceptions, null, callArgs, null);
            }
            return m_runtime.ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void Invoke() { foreach (UnityAction d in InvokePersistent(new object[0])) d(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> d in InvokePersistent(new object[] { arg0 })) d(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> d in InvokePersistent(new object[] { arg0, arg1 })) d(arg0, arg1); }
    }
}
