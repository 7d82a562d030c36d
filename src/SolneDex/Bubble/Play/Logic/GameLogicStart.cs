/*
 * Runs the opening sequence of a level. OnStart caches the play scene and game mode, which the
 * coroutine relies on. The coroutine prewarms list pools and initialises the booster bars with
 * collision off. It then scrolls the level into place while the bubble collector is pushed back in
 * z and possibly hidden. Next it shows the shooter and any tutorial popup for the level, and
 * spends pre-game award boosters one at a time, each with an effect that adds bubbles. Finally it
 * applies the aiming-line booster, turns collision on, spawns two gadgets, shows the booster bars
 * and, in HIT mode, spawns the dragon.
 */
using System.Collections;
using System.Collections.Generic;

using SolneDex.Bubble.Play;
using SolneDex.UI;
using UnityEngine;

namespace SolneDex.Bubble.Play.Logic
{
    public class GameLogicStart : BaseGameLogic
    {
        private GamePlayScene m_playScene;
        private GameMode m_gameMode;

        public GameLogicStart()
        {
        }

        protected override void OnStart()
        {
            base.OnStart();

            m_playScene = GamePlayScene.Instance;
            m_gameMode = CachedMonoBehavior<GameMode>.Instance;
        }

        /// <summary>
        /// Creates the award effect under the effect root, flying from (0, 4, 0) to the shooter's
        /// first slot with the given count. It waits until the effect's OnCompleteEvent fires, so
        /// awards play one after another.
        /// </summary>
        IEnumerator AwardCorountine(int count)
        {
            var effect = CachedMonoBehavior<GameFactory>.Instance.CreateEntity<Award10BubbleVisualEffect>(PrefabName.VisualEffect_Award10);
            effect.transform.SetParent(m_playScene.m_gameEnv.m_effectRootTr, false);
            effect.transform.localPosition = Vector3.zero;
            effect.m_spawnPosition = new Vector3(0, 4, 0);
            effect.m_destinationPosition = m_playScene.bubbleShooter.GetFirstSlotPosition();
            effect.m_awardCount = count;

            bool isFinished = false;
            effect.OnCompleteEvent += () =>
            {
                isFinished = true;
            };
            effect.TriggerEffect();
            while (!isFinished)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Maps the level number to a tutorial popup. Levels other than 1, 3, 6, 22, 34, 41 and 56
        /// keep Other and show nothing. Otherwise it waits while the popup stays active.
        /// </summary>
        IEnumerator ShowToturialCoroutine()
        {
            var levelName = this.FindObjectOfTypeInCache<PlaySceneSettings>().m_levelName;
            UIPopupNameType type = UIPopupNameType.Other;
            switch (levelName)
            {
                case 1:
                    type = UIPopupNameType.Toturial1;
                    break;
                case 3:
                    type = UIPopupNameType.Toturial2;
                    break;
                case 6:
                    type = UIPopupNameType.Toturial3;
                    break;
                case 34:
                    type = UIPopupNameType.Toturial4;
                    break;
                case 22:
                    type = UIPopupNameType.Toturial5;
                    break;
                case 41:
                    type = UIPopupNameType.Toturial6;
                    break;
                case 56:
                    type = UIPopupNameType.Toturial7;
                    break;
            }
            if(type != UIPopupNameType.Other){
                var popup = UIManager.Instance.ShowPopup(type);
                while(popup.gameObject.activeSelf)
                {
                    yield return null;
                }
            }
        }

        protected override IEnumerator LogicCoroutine()
        {
            var bubbleCollector = this.FindObjectOfTypeInCache<BaseBubbleCollectorManager>();
            float bubbleCollectorZ = bubbleCollector.transform.localPosition.z;
            // The original z is kept and the collector is set to -20 for the scroll, then restored
            // once scrolling stops.
            bubbleCollector.transform.SetLocalZ(-20);
            // Cache all bubble and related objects.
            CacheList();
            var boosterBarManager = this.FindObjectOfTypeInCache<BoosterBarManager>();
            boosterBarManager.InitALlBoosterBar();
            m_playScene.m_gameEnv.EnableCollision = false;
            m_playScene.m_levelScroll.ScrollLevelOnGameStart(1f);

            var delta = m_playScene.m_levelScroll.GetCurBottomDelta();
            // A positive bottom delta hides the collector before scrolling; Show is called for
            // every level after the scroll.
            if (delta > 0)
            {
                bubbleCollector.Hide(true);
            }
            while (m_playScene.m_levelScroll.m_isScrolling)
            {
                yield return null;
            }
            bubbleCollector.transform.SetLocalZ(bubbleCollectorZ);

            // show bubble collector
            bubbleCollector.Show(false);

            yield return new WaitForSeconds(0.5f);

            var playSettings = this.FindObjectOfTypeInCache<PlaySceneSettings>();

            // Started without yielding, so the tutorial popup runs alongside the shooter appearing
            // and the award effects.
            StartCoroutine(ShowToturialCoroutine());

            m_playScene.bubbleShooter.ShowShooter();

            // Each Award10 booster gives 10 bubbles, one after another. Each Award8 booster gives
            // 8.
            while (playSettings.HasPreGameBooster(GameItem.Type.Award10))
            {
                // The booster is removed before its effect is awaited; that removal is what lets
                // the loop end.
                playSettings.RemovePreGameBooster(GameItem.Type.Award10);
                yield return StartCoroutine(AwardCorountine(10));
            }
            while (playSettings.HasPreGameBooster(GameItem.Type.Award8))
            {
                playSettings.RemovePreGameBooster(GameItem.Type.Award8);
                yield return StartCoroutine(AwardCorountine(8));
            }

            // The longer aiming line is on only when the AimingLine booster was chosen; the
            // booster is then removed from the list.
            this.FindObjectOfTypeInCache<ShooterIndicator>().m_longerIndicator = playSettings.HasPreGameBooster(GameItem.Type.AimingLine);
            playSettings.RemovePreGameBooster(GameItem.Type.AimingLine);

            // Collision is turned back on only after all award bubbles have landed.
            m_playScene.m_gameEnv.EnableCollision = true;
            m_playScene.envCollider.enableCollision = true;

            GameEvent.SpawnGadget(Vector3.zero);
            GameEvent.SpawnGadget(Vector3.zero);

            boosterBarManager.ShowAllBoosterBar();

            // HitGameMode adds its DragonController in Start, so it exists by this point.
            if(m_gameMode is HitGameMode)
            {
                var hitGameMode = m_gameMode as HitGameMode;
                hitGameMode.m_dragonController.SpawnDragon();
            }
        }

        /// <summary>
        /// For each element type, several lists are taken from ListPool before any is released, so
        /// distinct instances are handed out and then returned: 3 BubbleEntity lists, 3
        /// GridSpaceDef lists and 2 BubbleHitResult lists. The untyped holder list is cleared and
        /// reused between types.
        /// </summary>
        private void CacheList()
        {
            List<object> lists = new List<object>();

            {
                for (int i = 0; i < 3; i++)
                {
                    lists.Add(ListPool<BubbleEntity>.Get());
                }

                for (int i = 0; i < lists.Count; i++)
                {
                    List<BubbleEntity> list = lists[i] as List<BubbleEntity>;
                    ListPool<BubbleEntity>.Release(list);
                }
            }

            lists.Clear();
            {
                for (int i = 0; i < 3; i++)
                {
                    lists.Add(ListPool<GridSpaceDef>.Get());
                }

                for (int i = 0; i < lists.Count; i++)
                {
                    List<GridSpaceDef> list = lists[i] as List<GridSpaceDef>;
                    ListPool<GridSpaceDef>.Release(list);
                }
            }

            lists.Clear();
            {
                for (int i = 0; i < 2; i++)
                {
                    lists.Add(ListPool<BubbleHitResult>.Get());
                }

                for (int i = 0; i < lists.Count; i++)
                {
                    List<BubbleHitResult> list = lists[i] as List<BubbleHitResult>;
                    ListPool<BubbleHitResult>.Release(list);
                }
            }

            lists.Clear();
        }        
    }
}
