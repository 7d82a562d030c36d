using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Holder of the play scene's shared assets, looked up by GameFactory.
    /// </summary>
    public class GamePlayResource : MonoBehaviour
    {
    }
}
