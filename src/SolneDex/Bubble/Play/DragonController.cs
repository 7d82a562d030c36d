using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// The dragon of the hit mode: it appears on the target once the intro is over.
    /// </summary>
    public class DragonController : MonoBehaviour
    {
        public GameObject m_dragon { get; private set; }

        public void SpawnDragon()
        {
            if (m_dragon == null)
            {
                m_dragon = new GameObject("Dragon");
                m_dragon.transform.SetParent(GamePlayScene.Instance.m_gameEnv.m_targetObjectTr, false);
            }
            m_dragon.SetActive(true);
        }
    }
}
