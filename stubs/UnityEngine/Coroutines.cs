// Stand-in for the engine's coroutine scheduler and yield instructions (WaitForSeconds, WaitForEndOfFrame, Coroutine, ...).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Run, Frame, Seconds, Fixed, EndOfFrame, Poll, Child }

        internal MonoBehaviour m_owner;
        internal IEnumerator m_root;
        internal readonly List<IEnumerator> m_stack = new List<IEnumerator>();
        internal readonly List<Coroutine> m_waiters = new List<Coroutine>();
        internal Wait m_wait;
        internal int m_frame;
        internal float m_resumeAt;
        internal Func<bool> m_poll;
        internal bool m_done;
    }

    public class AsyncOperation : YieldInstruction
    {
        bool m_isDone;
        public bool isDone { get { return m_isDone; } }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            m_isDone = true;
            progress = 1f;
            completed?.Invoke(this);
        }
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> s_running = new List<Coroutine>();
        static int s_fixedStep;
        static bool s_inEndOfFrame;

        internal static void Reset()
        {
            foreach (var c in s_running) c.m_done = true;
            s_running.Clear();
            s_fixedStep = 0;
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { m_owner = owner, m_root = routine };
            c.m_stack.Add(routine);
            s_running.Add(c);
            owner.m_coroutineCount++;
            Advance(c);
            return c;
        }

        static void Finish(Coroutine c)
        {
            if (c.m_done) return;
            c.m_done = true;
            c.m_owner.m_coroutineCount--;
        }

        internal static void Stop(MonoBehaviour owner, Coroutine co, IEnumerator routine, string method)
        {
            foreach (var c in s_running.ToArray())
            {
                if (c.m_done || c.m_owner != owner) continue;
                // A method name is matched against the name of the root iterator's type, so this
                // stops any coroutine made by that method, even one started with an IEnumerator,
                // whereas Unity's string form stops only coroutines started by name.
                if (c == co || (routine != null && c.m_root == routine) || (method != null && c.m_root.GetType().Name.StartsWith("<" + method + ">")))
                {
                    Finish(c);
                }
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            if (owner.m_coroutineCount == 0) return;
            foreach (var c in s_running.ToArray()) if (c.m_owner == owner) Finish(c);
        }

        static void Advance(Coroutine c)
        {
            c.m_wait = Coroutine.Wait.Run;
            while (!c.m_done)
            {
                var top = c.m_stack[c.m_stack.Count - 1];
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, c.m_owner); Finish(c); return; }
                if (c.m_done) return;
                if (!moved)
                {
                    c.m_stack.RemoveAt(c.m_stack.Count - 1);
                    if (c.m_stack.Count > 0) continue;
                    Finish(c);
                    foreach (var w in c.m_waiters.ToArray()) if (!w.m_done && w.m_wait == Coroutine.Wait.Child) Advance(w);
                    return;
                }
                if (SetWait(c, top.Current)) return;
            }
        }

        // Records what the coroutine waits for; false when it can go on at once.
        static bool SetWait(Coroutine c, object y)
        {
            c.m_frame = Time.frameCount;
            switch (y)
            {
                case null:
                    c.m_wait = Coroutine.Wait.Frame;
                    return true;
                case WaitForSeconds w:
                    c.m_wait = Coroutine.Wait.Seconds;
                    c.m_resumeAt = Time.time + w.m_Seconds;
                    return true;
                case WaitForFixedUpdate _:
                    c.m_wait = Coroutine.Wait.Fixed;
                    c.m_frame = s_fixedStep;
                    return true;
                case WaitForEndOfFrame _:
                    c.m_wait = Coroutine.Wait.EndOfFrame;
                    if (s_inEndOfFrame) c.m_frame++;
                    return true;
                case Coroutine child:
                    if (child.m_done) return false;
                    child.m_waiters.Add(c);
                    c.m_wait = Coroutine.Wait.Child;
                    return true;
                case AsyncOperation op:
                    if (op.isDone) return false;
                    c.m_wait = Coroutine.Wait.Poll;
                    c.m_poll = () => op.isDone;
                    return true;
                case CustomYieldInstruction cy:
                    if (!cy.keepWaiting) return false;
                    c.m_wait = Coroutine.Wait.Poll;
                    c.m_poll = () => !cy.keepWaiting;
                    return true;
                case IEnumerator nested:
                    c.m_stack.Add(nested);
                    return false;
                default:
                    c.m_wait = Coroutine.Wait.Frame;
                    return true;
            }
        }

        // After the frame's Updates: yield null, WaitForSeconds, polled instructions.
        internal static void ResumeFrame()
        {
            foreach (var c in s_running.ToArray())
            {
                if (c.m_done || c.m_frame >= Time.frameCount) continue;
                if (c.m_wait == Coroutine.Wait.Frame || (c.m_wait == Coroutine.Wait.Seconds && Time.time >= c.m_resumeAt)) Advance(c);
                else if (c.m_wait == Coroutine.Wait.Poll && c.m_poll()) Advance(c);
            }
            s_running.RemoveAll(c => c.m_done);
        }

        internal static void ResumeFixed()
        {
            s_fixedStep++;
            foreach (var c in s_running.ToArray())
            {
                if (!c.m_done && c.m_wait == Coroutine.Wait.Fixed && c.m_frame < s_fixedStep) Advance(c);
            }
        }

        internal static void ResumeEndOfFrame()
        {
            s_inEndOfFrame = true;
            foreach (var c in s_running.ToArray())
            {
                if (!c.m_done && c.m_wait == Coroutine.Wait.EndOfFrame && c.m_frame <= Time.frameCount) Advance(c);
            }
            s_inEndOfFrame = false;
        }
    }
}
