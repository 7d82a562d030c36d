/*
 * Turns every renderer on a game object and its children, inactive ones included, on or off.
 */
using UnityEngine;

namespace SolneDex.Bubble
{
    public static class RendererHelper
    {
        public static void SetRenderersEnabled(GameObject go, bool enabled)
        {
            foreach (var r in go.GetComponentsInChildren<UnityEngine.Renderer>(true))
            {
                r.enabled = enabled;
            }
        }
    }
}
