using SolneDex.Bubble.Data;
using SolneDex.Bubble.Level;
using UnityEngine;

namespace SolneDex.Bubble
{
    /// <summary>
    /// Root of the kernel scene: sets up the managers that live for the whole run, then flags the
    /// kernel as loaded.
    /// </summary>
    public class GameApp : MonoBehaviour
    {
        public static GameApp Instance;

        public bool m_isKernelLoaded;

        void Awake()
        {
            Instance = this;
        }

        void Start()
        {
            // Player.Init reads the level progress and the item data.
            Singleton<LevelManager>.Instance.Init();
            Singleton<ResourceManager>.Instance.Init();
            Singleton<Player>.Instance.Init();

            m_isKernelLoaded = true;
            GameEvent.OnKernelLoaded();
        }
    }
}
