/*
 * Runs the win sequence. OnStart blocks shooting with the Win reason. The coroutine finishes shots
 * in flight, makes every non-dropping bubble fall under a lightning effect and, if ammo remains,
 * plays the bubble fountain. Once hanging bubbles, effects and particles have cleared, it records
 * the victory, may show ads, grants coins and shows the win popup, with a rate popup on some
 * levels. It then restores one health, and after the popup reports closing it reports the pass and
 * loads the level scene with a Win result.
 */
using System.Collections;
using System.Collections.Generic;
using SolneDex.Analytics;
using SolneDex.Bubble.Audio;
using SolneDex.Bubble.GameUI;
using SolneDex.Bubble.Level;
using SolneDex.UI;
using UnityEngine;
using SolneDex.Bubble.Play.Event;
using SolneDex.Advertisement;

namespace SolneDex.Bubble.Play.Logic
{
    public class GameLogicWin : BaseGameLogic
    {
        GamePlayScene m_playScene;

        private bool _nextLevel;

        public GameLogicWin()
        {
        }

        protected override void Start()
        {
            base.Start();
            m_playScene = GamePlayScene.Instance;

        }

        /// <summary>
        /// Returns at once, with no effect, when the level has no bubbles. Otherwise it plays
        /// lightning from the roof height at x = 0 and calls OnBubbleHang on each bubble that is
        /// not already dropping.
        /// </summary>
        private void DropAllBubble()
        {
            var list = m_playScene.m_gameLevel.m_bubbleLists;

            if (list.Count == 0)
            {
                return;
            }

            List<BubbleEntity> removeList = ListPool<BubbleEntity>.Get();
            {
                var effect = m_playScene.m_prefabFactory.CreateEntity<LightningVisualEffect>(PrefabName.VisualEffect_Lightning);
                effect.transform.SetParent(m_playScene.m_gameEnv.m_effectRootTr, false);
                effect.transform.localPosition = Vector3.zero;
                effect.m_originatorPosition = new Vector3(0, m_playScene.m_gameLevel.RoofBubbleHeightWorld, 0);
                effect.TriggerEffect();
            }

            // The linked list is first copied into a pooled list, so the walk does not depend on
            // any change OnBubbleHang might make to m_bubbleLists.
            var listNode = list.First;
            while (listNode != null)
            {
                var node = listNode;
                listNode = listNode.Next;
                removeList.Add(node.Value);
            }

            foreach (BubbleEntity bubble in removeList)
            {
                if (bubble.m_isDropping)
                {
                    continue;
                }

                bubble.OnBubbleHang();
            }

            ListPool<BubbleEntity>.Release(removeList);
        }

        protected override void OnStart()
        {
            base.OnStart();
            this.FindObjectOfTypeInCache<GameMode>().m_logicManager.m_shootLogic.Block(ShootLogic.BlockReasonType.Win);
        }

        protected override IEnumerator LogicCoroutine()
        {
            yield return null;

            var gameMode = this.FindObjectOfTypeInCache<GameMode>();
            var gameEnv = this.FindObjectOfTypeInCache<GameEnv>();
            // Shots in flight are told to finish, then the coroutine waits until the shooting list
            // is empty before clearing the board.
            gameMode.FinishAllShootingBubble();

            while (m_playScene.m_gameLevel.m_gameContext.m_shootingBubbleList.Count > 0)
            {
                yield return null;
            }

            DropAllBubble();
            // The score indicator is shown only when the collector is a BucketCollectorManager;
            // for any other collector the cast gives null and this step is skipped.
            var bucketCollector = this.FindObjectOfTypeInCache<BaseBubbleCollectorManager>() as BucketCollectorManager;
            if (bucketCollector != null)
            {
                bucketCollector.ShowScoreIndicator(5,true);
            }
            yield return new WaitForSeconds(0.5f);

            {
                var effectRootTr = gameEnv.m_effectRootTr;
                while (effectRootTr.childCount > 0)
                {
                    yield return null;
                }
            }

            // The fountain runs only if bubbles are left in the queue. The coroutine waits one
            // frame after StartFountain before polling IsRunning.
            if (m_playScene.bubbleShooter.GetBubbleQueueCount() > 0)
            {
                yield return new WaitForSeconds(0.5f);

                var bubbleAmmoManager = CachedMonoBehavior<BubbleShooterManager>.Instance;
                bubbleAmmoManager.ResetAmmoProbabilityFromUsedColor();
                var bubbleFountain = m_playScene.bubbleFountain;
                bubbleFountain.StartFountain();

                yield return null;

                while (bubbleFountain.IsRunning)
                {
                    yield return null;
                }
            }
            {
                var hangRootTr = gameEnv.m_hangRootTr;
                while (hangRootTr.childCount > 0)
                {
                    yield return null;
                }
            }

            {
                var particleRootTr = m_playScene.m_gameEnv.m_particleRootTr;
                while (particleRootTr.childCount > 0)
                {
                    yield return null;
                }
            }

            var levelManager = LevelManager.Instance;

            var playSceneSettings = this.FindObjectOfTypeInCache<PlaySceneSettings>();

            var player = Player.Instance;
            int curLevel = levelManager.m_lastUnlockLevelName;
            {
                var ch = player.m_combatHistory;
                // "PlayWinLevelName" is set to the last unlocked level only when the level won is
                // at or beyond it and play came from the level scene.
                if (playSceneSettings.m_levelName >= levelManager.m_lastUnlockLevelName && playSceneSettings.m_isFromLevelScene)
                {
                    PlayerPrefs.SetInt("PlayWinLevelName", curLevel);
                }
                ch.AddCombatInfo(playSceneSettings.m_levelName, CombatHistory.ResultType.Victory, (int)((Time.time - m_playScene.m_gameMode.m_startTime) * 1000));
                ch.WriteToFile();
            }

            bool needShowRatePopup = player.IsNeedShowRatePopupLevel(playSceneSettings.m_levelName);
            // A level due for the rate popup also counts as no-ad. That makes forcedNoAd true, so
            // isSimpleDialog stays false and no ads are shown on that level.
            bool noAd = player.m_isNoneAdsPlayer || curLevel <= player.m_noAdsLevel || needShowRatePopup;
            bool forcedNoAd = noAd;
            bool isOverTimes = false;
            bool isSimpleDialog = false;
            var advMsg = AdvertisementManager.Instance;
            if (!noAd)
            {
                bool has3Win = player.m_combatHistory.HasContinueResult(CombatHistory.ResultType.Victory, 3, CombatHistory.ResultType.Surrent);
                Debug.Log("has3Win = " + has3Win);
                int lastShow = GameDataManager.Instance.GetInt(GameDataManager.Keys.LastShowAdPlayCount, 0);
                int curCount = player.GetPlayCount();
                Debug.LogFormat("last count={0}, cur count={1}", lastShow, curCount);
                // Same frequency rule as on a loss, but with victories: with has3Win true,
                // lastShow 4 and curCount 7, ad 0 is shown and 7 is stored; with curCount 6, noAd
                // becomes true.
                if (has3Win && curCount - lastShow >= 3)
                {
                    Debug.Log("Show Ad");
                    advMsg.ShowGameAd(0);
                    GameDataManager.Instance.SetInt(GameDataManager.Keys.LastShowAdPlayCount, curCount);
                    isOverTimes = true;
                }
                else
                {
                    noAd = true;
                }

            }

            var camera = GamePlayScene.Instance.mainCamera;
            if (!forcedNoAd)
            {
                isSimpleDialog = advMsg.NeedShowNativeAd(isOverTimes);
            }

            var isDoubleReward = playSceneSettings.HasPreGameBooster(GameItem.Type.DoubleCoins);
            int stars = m_playScene.m_guiManager.m_uiProgressBar.GetNumStarReached();
            Inventory inventory = player.m_inventory;
            int score = this.FindObjectOfTypeInCache<BubbleScoreManager>().m_score;
            // The level status is updated whatever the reward. Coins and the bonus analytics event
            // are added only when the reward is above zero.
            int rewardCoins = DoubleCoinHelper.GetWinRewardCoins(playSceneSettings.m_levelName, score, stars, isDoubleReward);
            levelManager.UpdateLevelStatus(playSceneSettings.m_levelName, GameResultType.Win, score, stars);

            if (rewardCoins > 0)
            {
                inventory.AddItem(GameItem.Type.Coin, rewardCoins);
                var analyticsMsg = CachedMonoBehavior<GameAnalyticsManager>.Instance;
                analyticsMsg.ExtraBonus(GameItem.Type.Coin.ToString(), rewardCoins, 1, 5);
            }

            _nextLevel = false;
            var winPopup = UIManager.Instance.ShowPopup(UIPopupNameType.Win).GetComponent<UIWinPopup>();
            // Only the popup's closed-with-result event sets _nextLevel, which the wait below
            // depends on.
            winPopup.m_onClosedWithResultEvent += () =>
            {
                _nextLevel = true;
            };
            // After the win animations, the rate popup opens only for a rate-popup level. Its
            // button records the rating for this level and turns off the resume ad for the next
            // time.
            winPopup.m_onAllAnimCompleted += () =>
            {
                if (needShowRatePopup)
                {
                    var popup = UIManager.Instance.ShowPopup(UIPopupNameType.HaveFun).GetComponent<UIRatePopup>();
                    popup.m_onButtonFreeClickEvent += () =>
                    {
                        UIManager.Instance.HidePopup(UIPopupNameType.HaveFun);
                        Player.Instance.RecordUserRatedLevel(playSceneSettings.m_levelName);
                        advMsg.SetResumeAdOffNextTime();
                        HtRating.ShowRating();
                    };
                }
            };
            winPopup.UpdateWith(isSimpleDialog, playSceneSettings.m_levelName, rewardCoins);

            if (!noAd)
            {
                yield return new WaitForSeconds(0.5f);
                advMsg.ShowGameAd(1);
                if (!isSimpleDialog)
                {
                    advMsg.ShowBanner();
                }
            }

            AudioManager.Instance.StopMusic();
            // One health is restored before waiting for the player, so it is granted even while
            // the popup is still open.
            player.RestoreHealth(1);
            while (!_nextLevel)
            {
                yield return null;
            }

            LoadingUIManager.Instance.ShowLoading(0.25f, false);
            yield return new WaitForSeconds(0.5f);

            // The exit event is published before the bubbles are destroyed, and the level pass is
            // reported just before the level scene loads.
            m_playScene.Publish<OnGameExitEvent>();

            m_playScene.m_gameLevel.DestroyAllBubbles();

            var analMsg = Analytics.GameAnalyticsManager.Instance;
            analMsg.PassLevel(playSceneSettings.m_levelName);

            var settings = new LevelSceneSettings();
            settings.m_isFromGamePlay = true;
            settings.m_resultType = GameResultType.Win;
            settings.m_levelName = playSceneSettings.m_levelName;
            CachedMonoBehavior<SceneManager>.Instance.LoadScene(SceneInfo.Type.Level, settings);
        }
    }
}
