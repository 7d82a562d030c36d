/*
 * Runs the lose sequence once the task starts. Shooting is blocked with the Lose reason in OnStart
 * and unblocked in OnFinish. The coroutine waits for hanging bubbles and particles to clear and
 * records the loss. It may then offer one replenishment, either a rate prompt or a rewarded video,
 * and if one is earned, five bubbles are dropped into the shooter and the level goes on. Otherwise
 * it consumes a heart, reports the failure, may show ads and shows the lose popup. A retry that is
 * confirmed with life left restarts the game; every other path loads the level scene with a Lost
 * result.
 */
using System.Collections;
using SolneDex.Advertisement;
using SolneDex.Analytics;
using SolneDex.Bubble.Audio;
using SolneDex.Bubble.GameUI;
using SolneDex.Bubble.Heart;
using SolneDex.Bubble.Level;
using SolneDex.Bubble.Play;
using SolneDex.Bubble.Play.Event;
using SolneDex.UI;
using UnityEngine;

namespace SolneDex.Bubble.Play.Logic
{
    public class GameLogicLose : BaseGameLogic
    {
        private GamePlayScene playScene;
        private bool _replenishmentDialogComplete;
        private bool _retryLevel;
        private bool _quitLevel;

        private bool _freeVideoDialogOver;
        private bool _freeVideoOk;

        /// <summary>
        /// Set true by the rate button or by the end of the rewarded video; decides whether the
        /// level continues instead of ending in a loss.
        /// </summary>
        private bool m_usedHasReplenishment;
        public GameLogicLose()
        {
        }

        protected override void Start()
        {
            base.Start();
            playScene = GamePlayScene.Instance;
        }

        /// <summary>
        /// Called through the task state's start event, so the flags are cleared before each run of
        /// the coroutine.
        /// </summary>
        protected override void OnStart()
        {
            _replenishmentDialogComplete = false;
            _retryLevel = false;
            _quitLevel = false;

            _freeVideoDialogOver = false;
            _freeVideoOk = false;

            m_usedHasReplenishment = false;
            // Paired with the UnBlock in OnFinish using the same reason, so the Lose block lasts
            // exactly for this task.
            this.FindObjectOfTypeInCache<GameMode>().m_logicManager.m_shootLogic.Block(ShootLogic.BlockReasonType.Lose);
            base.OnStart();
        }

        protected override void OnFinish(bool m)
        {
            this.FindObjectOfTypeInCache<GameMode>().m_logicManager.m_shootLogic.UnBlock(ShootLogic.BlockReasonType.Lose);
            base.OnFinish(m);
        }

        /// <summary>
        /// True only when m_args holds the key "from" with the string value "menu". Null args, a
        /// missing key or a non-string value all give false, because the Hashtable indexer yields
        /// null and the as-cast yields null.
        /// </summary>
        private bool IsFromMenu()
        {
            if (m_args != null)
            {
                string from = m_args["from"] as string;
                if (from != null && from == "menu")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Hides the native ad and shows the rate popup, then waits until the popup is inactive.
        /// The replenishment flag is set as soon as the rate button is clicked, not after any
        /// rating is done, so closing the popup another way leaves it false.
        /// </summary>
        IEnumerator ShowRateSupplementDialog()
        {
            var advMsg = AdvertisementManager.Instance;
            advMsg.NativeAdHide();
            PlaySceneSettings settings = this.FindObjectOfTypeInCache<PlaySceneSettings>();
            var ratePopup = UIManager.Instance.ShowPopup(UIPopupNameType.RateSupplement).GetComponent<UIRateSupplementPopup>();
            ratePopup.m_onButtonRateClickEvent += () =>
            {
                UIManager.Instance.HidePopup(UIPopupNameType.RateSupplement);
                Player.Instance.RecordUserRatedLevel(settings.m_levelName);
                advMsg.SetResumeAdOffNextTime();
                HtRating.ShowRating();
                m_usedHasReplenishment = true;
            };
            while (ratePopup.gameObject.activeSelf)
            {
                yield return null;
            }
        }

        /// <summary>
        /// A click on the free button hides the popup, requests a video and sets the local ok
        /// through the closure. The video's completion callback is what sets
        /// m_usedHasReplenishment, so a click alone does not grant bubbles.
        /// </summary>
        IEnumerator ShowFreeVideoSupplementDialog()
        {
            bool ok = false;
            var freeVideoPopup = UIManager.Instance.ShowPopup(UIPopupNameType.FreeVideoSupplement).GetComponent<UIFreeVideoPopup>();
            freeVideoPopup.m_onButtonFreeClickEvent += () =>
            {
                UIManager.Instance.HidePopup(UIPopupNameType.FreeVideoSupplement);
                var adv = AdvertisementManager.Instance;
                adv.PlayVideo(() =>
                {
                    m_usedHasReplenishment = true;
                });
                ok = true;
            };
            while (freeVideoPopup.gameObject.activeSelf)
            {
                yield return null;
            }
            // Once the video was asked for, the bubbles wait for it to end.
            if (ok)
            {
                while (!m_usedHasReplenishment)
                {
                    yield return null;
                }
            }
        }

        protected override IEnumerator LogicCoroutine()
        {
            // Waits one frame before reading scene state.
            yield return null;

            var hangRootTr = playScene.m_gameEnv.m_hangRootTr;
            // Hanging bubbles and then particles must all be gone before the loss is judged, so
            // the board has settled before anything is offered or recorded.
            while (hangRootTr.childCount > 0)
            {
                yield return null;
            }

            var particleRootTr = playScene.m_gameEnv.m_particleRootTr;
            while (particleRootTr.childCount > 0)
            {
                yield return null;
            }

            var advMsg = AdvertisementManager.Instance;
            var player = Player.Instance;

            bool isFromMenu = IsFromMenu();
            Debug.Log("isFromMenu = " + isFromMenu);
            m_usedHasReplenishment = false;
            PlaySceneSettings playSceneSettings = this.FindObjectOfTypeInCache<PlaySceneSettings>();
            {
                var ch = player.m_combatHistory;
                // Play time is recorded in milliseconds from the game mode's start time; for
                // example, 12.5 s elapsed is stored as 12500.
                ch.AddCombatInfo(playSceneSettings.m_levelName, CombatHistory.ResultType.Lose, (int)((Time.time - playScene.m_gameMode.m_startTime) * 1000));
                ch.WriteToFile();
            }
            bool adAvailable = advMsg.IsVideoAdAvailable();
            bool has2Lose = player.m_combatHistory.HasContinueResult(CombatHistory.ResultType.Lose, 2, CombatHistory.ResultType.Surrent);
            int maxCount = player.GetPlayFreeVideoMaxCountByRate();
            var isRated = player.GetUserRatedLevel() != 0;
            int playVideoCount = player.GetContinuePlayVideoCount();
            // The offer needs four things: no replenishment yet in this game context, an available
            // video ad, a true has2Lose, and a start not made from the menu. The counter below
            // rises after either dialog whatever the outcome, so each game context gets the offer
            // at most once.
            if (m_gameLevel.m_gameContext.m_userReplenishmentCount == 0 && adAvailable && has2Lose && !isFromMenu)
            {
                // Example: with maxCount 3 and playVideoCount 3, isOverCount is true and the count
                // resets to 0. An unrated player then sees the rate dialog; a rated player sees
                // the video dialog and the count goes to 1. With playVideoCount 1, the video
                // dialog is shown and the count becomes 2.
                var isOverCount = playVideoCount >= maxCount;
                if (isOverCount)
                {
                    player.SetPlayVideoCount(0);
                }
                if (isOverCount && !isRated)
                {
                    yield return StartCoroutine(ShowRateSupplementDialog());
                }
                else
                {
                    yield return StartCoroutine(ShowFreeVideoSupplementDialog());
                    player.IncreasePlayVideoCount();
                }
                m_gameLevel.m_gameContext.m_userReplenishmentCount++;
            }

            // A replenishment drops five regular bubbles and ends the coroutine here. No heart is
            // consumed, the scene stays, and the task's finish unblocks shooting so play resumes.
            if (m_usedHasReplenishment)
            {
                playScene.bubbleShooter.OnDropBubble(ReplenishmentReason.Replenishment, BubbleType.Type.RegularBubble, 5);
                yield break;
            }
            else
            {
                HeartManager.Instance.ConsumeHeart();
                var analMsg = CachedMonoBehavior<GameAnalyticsManager>.Instance;
                analMsg.FailLevel(CachedMonoBehavior<PlaySceneSettings>.Instance.m_levelName);

                var levelManager = LevelManager.Instance;
                var guiManager = this.FindObjectOfTypeInCache<GamePlayUIManager>();
                var stars = guiManager.m_uiProgressBar.GetNumStarReached();
                var score = this.FindObjectOfTypeInCache<BubbleScoreManager>().m_score;
                levelManager.UpdateLevelStatus(playSceneSettings.m_levelName, GameResultType.Lost, score, stars);

                this.FindObjectOfTypeInCache<GameState>().ChangeResultType(GameResultType.Lost);
                AudioManager.Instance.StopMusic();
                int lastUnlockedLevel = LevelManager.Instance.m_lastUnlockLevelName;
                // forcedNoAd keeps this first value. noAd can become true later when the
                // ad-frequency rule fails, which still allows isSimpleDialog to be queried.
                bool noAd = player.m_isNoneAdsPlayer || lastUnlockedLevel <= player.m_noAdsLevel;
                bool forcedNoAd = noAd;
                bool isOverTimes = false;
                bool isSimpleDialog = false;
                if (!noAd)
                {
                    bool has3Lose = player.m_combatHistory.HasContinueResult(CombatHistory.ResultType.Lose, 3, CombatHistory.ResultType.Surrent);
                    Debug.Log("has3Lose = " + has3Lose);
                    int lastShow = GameDataManager.Instance.GetInt(GameDataManager.Keys.LastShowAdPlayCount, 0);
                    int curCount = player.GetPlayCount();
                    Debug.LogFormat("last count={0}, cur count={1}", lastShow, curCount);
                    // Example: with lastShow 10 and curCount 13, the gap is 3, so when has3Lose is
                    // true ad 0 is shown and 13 is stored. With curCount 12, noAd becomes true and
                    // no ads follow.
                    if (has3Lose && curCount - lastShow >= 3)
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

                _quitLevel = false;
                _retryLevel = false;

                var camera = GamePlayScene.Instance.mainCamera;
                if (!forcedNoAd)
                {
                    // Only asked when ads are not forced off. The result changes the popup layout
                    // and suppresses the banner below.
                    isSimpleDialog = advMsg.NeedShowNativeAd(isOverTimes);
                }

                var isDoubleReward = playSceneSettings.HasPreGameBooster(GameItem.Type.DoubleCoins);
                var rewardCoins = DoubleCoinHelper.GetFailRewardCoins(score, isDoubleReward);
                var losePopup = UIManager.Instance.ShowPopup(UIPopupNameType.Lose).GetComponent<UILosePopup>();
                // Only the retry button sets _retryLevel. Any other way of closing the popup leads
                // to the level scene.
                losePopup.m_onButtonRetryClickEvent += () =>
                {
                    UIManager.Instance.HidePopup(UIPopupNameType.Lose);
                    _retryLevel = true;
                };
                losePopup.UpdateWith(isSimpleDialog, playSceneSettings.m_levelName, rewardCoins);

                // Ad 1 and the banner follow only when ad 0 was shown above, since that is the
                // only branch that leaves noAd false.
                if (!noAd)
                {
                    yield return new WaitForSeconds(0.5f);
                    advMsg.ShowGameAd(1);
                    if (!isSimpleDialog)
                    {
                        advMsg.ShowBanner();
                    }
                }

                while (losePopup.gameObject.activeSelf)
                {
                    yield return null;
                }

                if (_retryLevel)
                {
                    // A retry needs unlimited-life mode or at least one health point; without
                    // either, control falls through to the level scene.
                    if (player.m_playerUnlimitedLife.IsUnlimitedHealthMode || player.GetHealthCount() > 0)
                    {
                        var popup = UIManager.Instance.ShowPopup(UIPopupNameType.StartGame).GetComponent<UIStartGamePopup>();
                        popup.Init(playSceneSettings.m_levelName);
                        // OnStartGameClick hides the top bar and the start popup. It is attached
                        // to the popup instance shown for this retry.
                        popup.m_onPlayButtonClickEvent += OnStartGameClick;
                        while (popup.gameObject.activeSelf)
                        {
                            yield return null;
                        }
                        // Closing the start popup without pressing play also falls through and
                        // leaves the level. Pressing play applies the chosen boosters, spends one
                        // health unless life is unlimited, restarts the game and restarts the
                        // music.
                        if (popup.m_isPlayButtonClick)
                        {
                            popup.CollectPreGameBooster();
                            playSceneSettings.m_preGameBoosterList = popup.m_gamePlaySettings.m_preGameBooster;
                            if (!player.m_playerUnlimitedLife.IsUnlimitedHealthMode)
                            {
                                player.ConsumeHealth(1);
                            }
                            playScene.m_gameMode.RestartGame();
                            AudioManager.Instance.PlayMusic(MusicType.GamePlay);
                            yield break;
                        }
                    }
                }

            }

            // Leaving the level: the loading overlay is shown, effects are waited out, and the
            // exit event is published before the bubbles are destroyed and the level scene is
            // loaded.
            LoadingUIManager.Instance.ShowLoading(0.25f, false);
            yield return new WaitForSeconds(0.2f);

            var effectRootTr = playScene.m_gameEnv.m_effectRootTr;
            while (effectRootTr.childCount > 0)
            {
                yield return null;
            }

            playScene.Publish<OnGameExitEvent>();

            playScene.m_gameLevel.DestroyAllBubbles();

            var settings = new LevelSceneSettings();
            settings.m_isFromGamePlay = true;
            settings.m_resultType = GameResultType.Lost;
            settings.m_levelName = playSceneSettings.m_levelName;
            // Passes along whether this loss came from the menu, the same flag that blocked the
            // replenishment offer.
            settings.m_isQuitFromMenu = isFromMenu;
            this.FindObjectOfTypeInCache<SceneManager>().LoadScene(SceneInfo.Type.Level, settings);
            yield break;
        }

        void OnStartGameClick(UIStartGamePopup popup)
        {
            this.FindObjectOfTypeInCache<UITopBar>().Hide(true);
            UIManager.Instance.HidePopup(UIPopupNameType.StartGame, true);
        }

    }
}
