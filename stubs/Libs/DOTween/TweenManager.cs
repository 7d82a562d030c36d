// Stands in for DOTween's hidden manager component: advances every running tween each frame.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public sealed class TweenManager : MonoBehaviour
    {
        static TweenManager s_instance;
        readonly List<Tween> m_tweens = new List<Tween>();

        internal static TweenManager Instance
        {
            get
            {
                if (s_instance == null)
                {
                    var go = new GameObject("[DOTween]");
                    // This stub hides the manager object from the hierarchy, unlike DOTween, whose
                    // [DOTween] object shows under DontDestroyOnLoad.
                    go.hideFlags = HideFlags.HideInHierarchy;
                    DontDestroyOnLoad(go);
                    s_instance = go.AddComponent<TweenManager>();
                }
                return s_instance;
            }
        }

        internal void Add(Tween t)
        {
            m_tweens.Add(t);
        }

        internal static void Remove(Tween t)
        {
            if (s_instance != null) s_instance.m_tweens.Remove(t);
        }

        internal static int KillTarget(object target, bool complete)
        {
            int count = 0;
            if (s_instance == null) return count;
            foreach (var t in s_instance.m_tweens.ToArray())
            {
                if (!t.m_killed && t.HasTarget(target))
                {
                    t.Kill(complete);
                    count++;
                }
            }
            return count;
        }

        void Update()
        {
            float deltaTime = Time.deltaTime;
            foreach (var t in m_tweens.ToArray())
            {
                if (t.m_killed || t.m_parent != null) continue;
                if (t.IsTargetDestroyed())
                {
                    t.m_killed = true;
                    m_tweens.Remove(t);
                    continue;
                }
                t.Update(deltaTime);
            }
        }
    }
}
