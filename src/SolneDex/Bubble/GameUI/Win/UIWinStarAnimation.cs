/*
 * Reveals up to starCount gold stars, one after another. ResetToDefault hides every gold star and
 * particle and puts each gold star back at its anchor. PlayAnim then either switches on the first
 * starCount gold stars at once, or chains one tween sequence per star and calls the completion
 * callback after the last one. Each star's sequence fades, rotates and shrinks its gold image onto
 * the base star, then bumps it to full scale. Sounds play at the start and end, and the star's
 * particle turns on at the end.
 */
using DG.Tweening;
using SolneDex.Bubble.Audio;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble.GameUI.Win
{
    public class UIWinStarAnimation : MonoBehaviour
    {
        public UIWinStarInfo[] m_starInfo;

        public void PlayAnim(int starCount, bool instant, Action starAnimCompleted = null)
        {
            // Zero or negative counts show nothing and call the callback immediately.
            if (starCount < 1)
            {
                if (starAnimCompleted != null)
                {
                    starAnimCompleted();
                }
                return;
            }

            if (instant)
            {
                for (int i = 0; i < m_starInfo.Length; i++)
                {
                    // Lights indices 0 through starCount-1; for example, starCount 2 lights stars
                    // 0 and 1. Counts above the array length light every star.
                    if (starCount - 1 >= i)
                    {
                        SetGoldStar(m_starInfo[i]);
                    }
                }
                if (starAnimCompleted != null)
                {
                    starAnimCompleted();
                }
            }
            else
            {
                Sequence seq = DOTween.Sequence();
                for (int i = 0; i < m_starInfo.Length; i++)
                {
                    // Applies the same bound as the instant path, stopping at the first index past
                    // starCount.
                    if (starCount - 1 < i)
                    {
                        break;
                    }
                    Tween t = PlayAnim(m_starInfo[i]);
                    seq.Append(t);
                }

                // Fires after every appended star sequence has finished. Each takes 0.3 s plus 0.1
                // s, so three stars take about 1.2 s.
                seq.OnComplete(() =>
                {
                    if (starAnimCompleted != null)
                    {
                        starAnimCompleted();
                    }
                });
                seq.Play();
            }
        }

        public void ResetToDefault()
        {
            for (int i = 0; i < m_starInfo.Length; i++)
            {
                ResetStar(m_starInfo[i]);
            }
        }

        private void ResetStar(UIWinStarInfo starInfo)
        {
            RectTransform starRt = starInfo.m_goldStarImage.GetComponent<RectTransform>();
            // Returns the gold star to its anchor and hides it until it is played.
            starRt.anchoredPosition3D = Vector3.zero;
            starRt.gameObject.SetActive(false);

            starInfo.m_particle.gameObject.SetActive(false);
        }

        private void SetGoldStar(UIWinStarInfo starInfo)
        {
            starInfo.m_goldStarImage.gameObject.SetActive(true);
        }

        private Tween PlayAnim(UIWinStarInfo starInfo)
        {
            Image goldImage = starInfo.m_goldStarImage;
            RectTransform starRt = starInfo.m_starImage.GetComponent<RectTransform>();

            Color goldImageColor = goldImage.color;
            // Alpha starts at 0 so the fade below runs from invisible to opaque.
            goldImageColor.a = 0.0f;
            goldImage.color = goldImageColor;

            RectTransform goldStarImageRt = goldImage.GetComponent<RectTransform>();
            // Starts tilted 10 degrees and at 5 times its size. The tweens then shrink it to 0.6
            // while turning it to the base star's rotation, and a 0.1 s knock takes it back to
            // 1.0.
            goldStarImageRt.eulerAngles = new Vector3(0, 0, 10);
            goldStarImageRt.localScale = new Vector3(5, 5, 1);
            goldImage.gameObject.SetActive(true);

            float duration = 0.3f;
            var goldScalingCycle = goldStarImageRt.DOScale(0.6f, duration);
            var goldRotateCycle = goldStarImageRt.DORotate(starRt.eulerAngles, duration, RotateMode.Fast);
            var goldAlphaCycle = goldImage.DOFade(1.0f, duration);
            var goldKnockCycle = goldStarImageRt.DOScale(1.0f, 0.1f);

            Sequence sequence = DOTween.Sequence();
            // The three joined tweens run in parallel from the start; the appended knock begins
            // only after all of them end.
            sequence
            .Join(goldScalingCycle)
            .Join(goldRotateCycle)
            .Join(goldAlphaCycle)
            .Append(goldKnockCycle)
            .OnComplete(() => 
            {
                starInfo.m_particle.gameObject.SetActive(true);
                Singleton<AudioManager>.Instance.PlaySound(SfxSoundType.Sfx_Win_Star_Down, goldImage.gameObject);
            })
            .OnPlay(() =>
            {
                // Plays the star's own sound when its sequence starts, and the shared star-down
                // sound when it ends.
                Singleton<AudioManager>.Instance.PlaySound(starInfo.m_sfxSound, goldImage.gameObject);
            });
                    
            return sequence;
        }
    }
}
