/*
 * Plays a star-collect effect: the object shrinks, flies along a curved path to m_targetPosition
 * while spinning, then lights the target star and raises the completion event. Init clears the
 * target star and listeners, so callers set them after Init and before PlayAnim.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using SolneDex.Bubble.Audio;
using SolneDex.Bubble.Widget;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;

namespace SolneDex.Bubble.Play {
    public class VfxGetStar : MonoBehaviour {

        [HideInInspector]
        public Vector2 m_targetPosition;

        public StarProgressBarStar m_targetStar;
        
        private Transform m_transform;

        public event Action m_onCompleteEvent;
	
        void Awake() 
        {
            this.m_transform = this.transform;
        }

        public void Init() {
            m_onCompleteEvent = null;
            m_targetStar = null;
        }

        public void PlayAnim() {
            StartCoroutine(Do());
        }

        private void OnStarMoveComplete() 
        {
            m_targetStar.SetStarImageOn(true);

            if(m_onCompleteEvent != null) {
                m_onCompleteEvent();
            }
        }

        private IEnumerator Do() 
        {
            var fromPos = m_transform.position;
            float z = fromPos.z;
            // The target takes the start's z so the path stays in one depth plane.
            Vector3 toPos = m_targetPosition;
            toPos.z = z;

            m_transform.localScale = new Vector3(0.1f, 0.1f, 1);
            
            float moveDuration = 2.0f;
            // The control point keeps the start's x at half the height, e.g. from (0,0) to
            // (100,200) it is (0,100), bending the Catmull-Rom curve.
            Vector3 middlePoint = new Vector3(fromPos.x, (toPos.y-fromPos.y)/2+fromPos.y, z);
            Sequence seq = DOTween.Sequence();
            TweenerCore<Vector3, Path, PathOptions> tweenPath = m_transform.DOPath(new Vector3[] {
                fromPos,
                middlePoint,
                toPos
            }, moveDuration, PathType.CatmullRom, PathMode.Full3D).SetEase(Ease.InBack);
            Tweener tweenScaleUp = m_transform.DOScale(0.5f, 0.3f);
            // The sequence runs the 2-second path, then a 0.3-second scale to 0.5, and only then
            // fires the completion handler.
            seq.Append(tweenPath).Append(tweenScaleUp).OnComplete(OnStarMoveComplete);

            // Runs alongside the path for 1.7 seconds, growing from 0.1 to 0.4 in flight.
            m_transform.DOScale(0.4f, moveDuration - 0.3f).SetEase(Ease.OutBack);
            // Spins a full turn every 0.5 seconds, looping without end.
            m_transform.DOLocalRotate(new Vector3(0, 0, 360), 0.5f, RotateMode.FastBeyond360).SetLoops(-1, LoopType.Incremental);

            AudioManager.Instance.PlaySound(SfxSoundType.Sfx_Get_Star, this.gameObject);
            yield break;
        }
    }
}
