// Stand-in for UnityEngine.Events: UnityEvent with runtime listeners and persistent (scene-wired) calls, and UnityAction.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    public enum UnityEventCallState { Off = 0, EditorAndRuntime = 1, RuntimeOnly = 2 }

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

        public void AddPersistentListener(Object target, string methodName, object argument)
        {
            m_persistent.Add(new PersistentCall { target = target, method = FindMethod(target, methodName), hasArgument = true, argument = argument });
        }

        static MethodInfo FindMethod(Object target, string methodName)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var mi = target.GetType().GetMethod(methodName, flags);
            if (mi == null) throw new ArgumentException("No method " + methodName + " on " + target.GetType().Name);
            return mi;
        }

        public int GetPersistentEventCount() { return m_persistent.Count; }
        public Object GetPersistentTarget(int index) { return m_persistent[index].target; }
        public string GetPersistentMethodName(int index) { return m_persistent[index].method.Name; }
        public void SetPersistentListenerState(int index, UnityEventCallState state) { m_persistent[index].state = state; }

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
        protected void RemoveCall(Delegate call)
        {
            int i = m_runtime.FindIndex(d => d.Equals(call));
            if (i >= 0) m_runtime.RemoveAt(i);
        }
        public void RemoveAllListeners() { m_runtime.Clear(); }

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
        public void RemoveListener(UnityAction call) { RemoveCall(call); }
        public void Invoke() { foreach (UnityAction d in InvokePersistent(new object[0])) d(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> d in InvokePersistent(new object[] { arg0 })) d(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { RemoveCall(call); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> d in InvokePersistent(new object[] { arg0, arg1 })) d(arg0, arg1); }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { RemoveCall(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { foreach (UnityAction<T0, T1, T2> d in InvokePersistent(new object[] { arg0, arg1, arg2 })) d(arg0, arg1, arg2); }
    }
}
