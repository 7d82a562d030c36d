/*
 * Static event hub: publishers call the On methods or SpawnGadget, and each raises its matching
 * event with the same arguments. Each raiser checks for null first, so raising an event that has
 * no subscribers does nothing. Because the events are static, handlers stay attached across scene
 * loads until they remove themselves. A handler that throws stops the handlers after it from
 * running.
 */
using System;
using SolneDex.Bubble.Play;
using UnityEngine;

namespace SolneDex.Bubble
{
    public static class GameEvent
    {
        /// <summary>
        /// GameApp.Start raises this once LevelManager, ResourceManager and Player are initialized.
        /// </summary>
        public static event Action m_onkernelLoadedEvent;

        public static event Action<GameItem.Type> m_onGameItemUnlockedEvent;

        public static event Action<BaseBubbleTurret> m_onTurretDragStateChangeEvent;

        public static event Action<int> m_onTurretQueueCountChangeEvent;

        /// <summary>
        /// Handlers get the previous combo first, then the new one.
        /// </summary>
        public static event Action<int, int> m_onComboChangedEvent;

        public static event Action<BaseGameTarget> m_onGameTargetSetupEvent;

        public static event Action<BubbleEntity> m_onPlayerBubbleAttachedEvent;

        /// <summary>
        /// Handlers get the booster item, the bubble type, and showTip, in that order.
        /// </summary>
        public static event Action<GameItem.Type, BubbleType.Type, bool> m_onPlayerClickBoosterItemEvent;

        public static event Action<Vector3> m_onSpawnGadgetEvent;

        public static void OnKernelLoaded()
        {
            // Invoking an event with no handlers would throw, hence the check.
            if (m_onkernelLoadedEvent != null)
            {
                m_onkernelLoadedEvent();
            }
        }

        public static void OnGameItemUnlocked(GameItem.Type type)
        {
            if (m_onGameItemUnlockedEvent != null)
            {
                m_onGameItemUnlockedEvent(type);
            }
        }

        public static void OnTurretDragStateChange(BaseBubbleTurret turret)
        {
            if (m_onTurretDragStateChangeEvent != null)
            {
                m_onTurretDragStateChangeEvent(turret);
            }
        }

        public static void OnTurretQueueCountChange(int queueCount)
        {
            if (m_onTurretQueueCountChangeEvent != null)
            {
                m_onTurretQueueCountChangeEvent(queueCount);
            }
        }

        public static void OnComboChanged(int oldCombo, int newCombo)
        {
            if (m_onComboChangedEvent != null)
            {
                m_onComboChangedEvent(oldCombo, newCombo);
            }
        }

        public static void OnGameTargetSetup(BaseGameTarget target)
        {
            if (m_onGameTargetSetupEvent != null)
            {
                m_onGameTargetSetupEvent(target);
            }
        }

        public static void OnPlayerBubbleAttached(BubbleEntity bubble)
        {
            if (m_onPlayerBubbleAttachedEvent != null)
            {
                m_onPlayerBubbleAttachedEvent(bubble);
            }
        }

        /// <summary>
        /// showTip is true when the click closed the booster tutorial.
        /// </summary>
        public static void OnPlayerClickBoosterItem(GameItem.Type itemType, BubbleType.Type bubbleType, bool showTip)
        {
            if (m_onPlayerClickBoosterItemEvent != null)
            {
                m_onPlayerClickBoosterItemEvent(itemType, bubbleType, showTip);
            }
        }

        /// <summary>
        /// Named without the On prefix, but it raises m_onSpawnGadgetEvent the same way as the
        /// other methods.
        /// </summary>
        public static void SpawnGadget(Vector3 position)
        {
            if (m_onSpawnGadgetEvent != null)
            {
                m_onSpawnGadgetEvent(position);
            }
        }
    }
}
