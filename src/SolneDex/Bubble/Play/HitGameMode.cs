/*
 * Game mode of type HIT. When the game starts it lets the level scroll, sets up its target and
 * sets the bubble finder's top search offset to 10. At Start it adds a DragonController to its own
 * GameObject, which the start logic later uses to spawn the dragon.
 */
using UnityEngine;
using RendererHelper = SolneDex.Bubble.RendererHelper;
using GameObjectHelper = SolneDex.Bubble.GameObjectHelper;

namespace SolneDex.Bubble.Play
{
    public class HitGameMode : GameMode
    {
        internal DragonController m_dragonController;
        public HitGameMode()
        {
        }

        public override GameModeType m_modeType
        {
            get { return GameModeType.HIT; }
        }

        protected override void OnGameStart(Event.OnGameStartEvent e)
        {
            base.OnGameStart(e);
            CachedMonoBehavior<PlaySceneSettings>.Instance.IsLevelCanScroll = true;
            m_gameTarget.SetupTarget();

            SetupSearchPoint();
        }

        void SetupSearchPoint()
        {
            m_playScene.m_bubbleFinder.m_searchTopOffset = 10;
        }

        protected override void Start()
        {
            base.Start();
            m_dragonController = gameObject.AddComponent<DragonController>();
        }

        /// <summary>
        /// The base method runs first, then a HitGameTarget is added to the environment's target
        /// transform, so m_gameTarget ends up as that component whatever the base call assigned.
        /// </summary>
        protected override void CreateGameTarget()
        {
            base.CreateGameTarget();
            var env = m_playScene.m_gameEnv;
            m_gameTarget = env.m_targetObjectTr.gameObject.AddComponent<HitGameTarget>();
        }
    }
}
