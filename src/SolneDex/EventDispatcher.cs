/*
 * Keeps one EventCallback per event type in a dictionary keyed by Type, created on first use by
 * OnEvent. Publishing runs a snapshot of both handler lists, so handlers may subscribe or
 * unsubscribe during delivery without changing that round. Posted publishes are queued as closures
 * and run by Update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex
{
    /// <summary>
    /// Typed publish/subscribe. A published event goes to its Subscribe handlers, then to its
    /// SubscribePost handlers; a posted one is delivered on the next frame.
    /// </summary>
    public class EventDispatcher : MonoBehaviour
    {
        public class EventCallback<TEvent>
        {
            internal readonly List<Action<TEvent>> m_handlers = new List<Action<TEvent>>();
            internal readonly List<Action<TEvent>> m_postHandlers = new List<Action<TEvent>>();

            internal void Invoke(TEvent eventMessage)
            {
                // ToArray copies the list first: a handler added now runs from the next publish,
                // and one removed now still runs this time.
                foreach (var handler in m_handlers.ToArray())
                {
                    handler(eventMessage);
                }
                foreach (var handler in m_postHandlers.ToArray())
                {
                    handler(eventMessage);
                }
            }
        }

        private readonly Dictionary<Type, object> m_callbacks = new Dictionary<Type, object>();
        private List<Action> m_postedEvents = new List<Action>();

        public EventCallback<TEvent> OnEvent<TEvent>()
        {
            object callback;
            if (!m_callbacks.TryGetValue(typeof(TEvent), out callback))
            {
                callback = new EventCallback<TEvent>();
                m_callbacks.Add(typeof(TEvent), callback);
            }
            return (EventCallback<TEvent>)callback;
        }

        public void Subscribe<TEvent>(Action<TEvent> handler)
        {
            OnEvent<TEvent>().m_handlers.Add(handler);
        }

        public void SubscribePost<TEvent>(Action<TEvent> handler)
        {
            OnEvent<TEvent>().m_postHandlers.Add(handler);
        }

        public void Unsubscribe<TEvent>(Action<TEvent> handler)
        {
            var callback = OnEvent<TEvent>();
            // Removes one instance from each list, so a handler subscribed twice needs two calls.
            callback.m_handlers.Remove(handler);
            callback.m_postHandlers.Remove(handler);
        }

        /// <summary>
        /// With post, the event waits for the next frame unless immediately is also set.
        /// </summary>
        public void Publish<TEvent>(TEvent eventMessage, bool post = false, bool immediately = false)
        {
            var callback = OnEvent<TEvent>();
            if (post && !immediately)
            {
                // The closure keeps the callback and the message, so handlers subscribed before
                // the next Update still receive it.
                m_postedEvents.Add(() => callback.Invoke(eventMessage));
                return;
            }
            callback.Invoke(eventMessage);
        }

        void Update()
        {
            if (m_postedEvents.Count == 0)
            {
                return;
            }
            var events = m_postedEvents;
            // Swapping in a new list makes events posted while these run wait for the following
            // frame instead of extending this loop.
            m_postedEvents = new List<Action>();
            foreach (var e in events)
            {
                e();
            }
        }
    }
}
