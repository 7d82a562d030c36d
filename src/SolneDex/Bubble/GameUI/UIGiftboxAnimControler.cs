/*
 * Drives a Spine giftbox animation through locked, first-unlock, idle and open stages, and
 * forwards clicks on its button to a caller-supplied action. PlayInitAnim picks the starting clip
 * from the two flags and disables the button unless the box goes straight to idle. Its Complete
 * handler chains the entry clip into the looping locked clip, or the unlock clip into the looping
 * idle clip, and in the unlock case re-enables the button. PlayOpenAnim plays the open clip once,
 * then calls the callback and hides the object.
 */
using System;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble.GameUI
{
    public class UIGiftboxAnimControler : MonoBehaviour {

        public SkeletonGraphic m_animation;

        [SpineAnimation]
        public string m_idleAnimationName;

        [SpineAnimation]
        public string m_luckedAnimationName;
        
        [SpineAnimation]
        public string m_entryLuckAnimationName;
        
        [SpineAnimation]
        public string m_startUnLuckAnimationName;
        
        [SpineAnimation]
        public string m_startOpenAnimationName;

        public Action m_onGiftboxClickedEvent;

        [SerializeField]
        private Button m_giftboxBtn;

        void Start()
        {
            if(m_giftboxBtn != null) {
                // The click is registered once in Start; with no button assigned the giftbox
                // cannot be clicked at all.
                m_giftboxBtn.onClick.AddListener(OnButtonGiftboxClick);
            }
        }

        private void OnButtonGiftboxClick() {
            if(m_onGiftboxClickedEvent != null) {
                m_onGiftboxClickedEvent();
            }
        }

        public void PlayInitAnim(bool isLocked, bool isFistUnlock) {
            string animName = m_entryLuckAnimationName;
            bool loop = false;
            if(m_giftboxBtn != null) {
                // Disabled first so the box can't be clicked during the locked or unlock clips;
                // only the idle paths turn it back on.
                m_giftboxBtn.interactable = false;
            }
            if(!isLocked) {
                if(isFistUnlock) {
                    animName = m_startUnLuckAnimationName;
                }
                else {
                    animName = m_idleAnimationName;
                    loop = true;

                    if(m_giftboxBtn != null) {
                        m_giftboxBtn.interactable = true;
                    }
                }
            }
            gameObject.SetActive(true);
            // The handler is attached to this call's track entry only, so the looping clips
            // chained in OnAnimationComplete don't report back.
            m_animation.AnimationState.SetAnimation(0, animName, loop).Complete += OnAnimationComplete;
        }   

        public void PlayOpenAnim(Action onCompleted = null) {
            m_animation.AnimationState.SetAnimation(0, m_startOpenAnimationName, false).Complete += (state, trackIndex, loopCount)=>
            {
                if(onCompleted != null) {
                    onCompleted();
                }
                // Hidden after the callback runs, so the callback still sees the giftbox active.
                gameObject.SetActive(false);
            };
        }

        private void OnAnimationComplete(Spine.AnimationState state, int trackIndex, int loopCount)
        {
            // When PlayInitAnim starts the idle clip looping, Complete fires at every loop end;
            // the name matches neither branch, so only SetActive runs.
            string name = state.GetCurrent(trackIndex).animation.name;

            if(name == m_entryLuckAnimationName) {
                m_animation.AnimationState.SetAnimation(0, m_luckedAnimationName, true);
            }
            else if(name == m_startUnLuckAnimationName) {
                m_animation.AnimationState.SetAnimation(0, m_idleAnimationName, true);

                if(m_giftboxBtn != null) {
                    m_giftboxBtn.interactable = true;
                }
            }

            gameObject.SetActive(true);
        }
    }
}
