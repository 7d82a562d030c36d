/*
 * Static front for one lazily made EventDispatcher. The first call of any method creates an object
 * holding the dispatcher and keeps it across scene loads, and later calls forward to it. Publish
 * here passes no post flag, so handlers run at once.
 */
using System;
using UnityEngine;

namespace SolneDex
{
    /// <summary>
    /// The game-wide EventDispatcher, kept on a hidden object that survives scene loads.
    /// </summary>
    public static class CurrentEventManager
    {
        private static EventDispatcher _dispatcher;

        public static EventDispatcher GetInstance()
        {
            // Unity's null check also holds after the object is destroyed, so a new one is made
            // then.
            if (_dispatcher == null)
            {
                var go = new GameObject("CurrentEventManager");
                UnityEngine.Object.DontDestroyOnLoad(go);
                _dispatcher = go.AddComponent<EventDispatcher>();
            }
            return _dispatcher;
        }

        public static void Subscribe<TEvent>(Action<TEvent> handler)
        {
            GetInstance().Subscribe(handler);
        }

        public static void SubscribePost<TEvent>(Action<TEvent> handler)
        {
            GetInstance().SubscribePost(handler);
        }

        public static void Unsubscribe<TEvent>(Action<TEvent> handler)
        {
            GetInstance().Unsubscribe(handler);
        }

        public static void Publish<TEvent>(TEvent eventMessage)
        {
            GetInstance().Publish(eventMessage);
        }

        public static void Publish<TEvent>() where TEvent : new()
        {
            GetInstance().Publish(new TEvent());
        }
    }
}
