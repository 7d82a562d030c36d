namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Keeps the in-game tutorial that is running, if any; stopping it clears it.
    /// </summary>
    public class TutorialManager : Singleton<TutorialManager>
    {
        public class Tutorial
        {
            private TutorialManager m_manager;

            public TutorialType Type { get; private set; }

            public void StopTutorial()
            {
                if (m_manager.m_curTutorial == this)
                {
                    m_manager.m_curTutorial = null;
                }
            }
        }

        public Tutorial m_curTutorial { get; private set; }
    }
}
