/*
 * Recolors a tinted bubble to the color of a removed regular neighbor, then drops its tint so it
 * recolors once.
 */
using UnityEngine;

namespace SolneDex.Bubble.Play.BubbleCtrl
{
    public class BubbleCtrl_TintColor : MonoBehaviour
    {
        BubbleController m_bubbleCtl;

        void Start()
        {
            m_bubbleCtl = GetComponent<BubbleController>();
            // The subscription needs a BubbleController on the same GameObject.
            m_bubbleCtl.m_onNeighborBubbleRemovedEvent += OnRemoveNeighborBubble;
        }
        
        void OnRemoveNeighborBubble(BubbleEntity bubble, BubbleEntity nbBubble)
        {
            // Only colored regular neighbors can pass on a color.
            if (nbBubble.m_bubbleType != BubbleType.Type.RegularBubble || nbBubble.m_bubbleColor == BubbleColor.Color.None)
                return;

            if (bubble.HasAttr(BubbleAttrFlagType.Tint))
            {
                // The tint is consumed here, so later neighbor removals leave this bubble's color
                // alone.
                bubble.RemoveAttr(BubbleAttrFlagType.Tint);

                bubble.ChangeColor(nbBubble.m_bubbleColor, true);

                bubble.UpdateBubbleUIByAttr();
            }
        }


    }
}	
