/*
 * Waits one frame at a time until the GameApp singleton exists and reports its kernel loaded. It
 * then gathers every BubbleController below this object and calls Init on each one once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace SolneDex.Bubble.Play {
    public class BubbleControllerManager : MonoBehaviour {
        private BubbleController[] m_bubbleControllers;

        IEnumerator Start() {
            while (Singleton<GameApp>.Instance == null || Singleton<GameApp>.Instance.m_isKernelLoaded == false) {
                yield return null;
            }
            m_bubbleControllers = GetComponentsInChildren<BubbleController>();
            foreach (var controller in m_bubbleControllers) {
                controller.Init();
            }
        }
        void Update() {
        }
    }
}
