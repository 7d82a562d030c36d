/*
 * Event carrying one Rect, region, for setting up the gameplay background.
 */
using UnityEngine;

namespace SolneDex.Bubble.Play.Event
{
    public class OnSetupGamePlayBackgroundEvent
    {
        public Rect region;
    }
}
