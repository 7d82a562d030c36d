/*
 * Star progress bar: a layout group that fills a mask in proportion to the current value over
 * m_maxValue, and places star markers at the fractions where each star's threshold falls.
 * SetStarValue stores a star's threshold and position, so m_maxValue must be set before it is
 * called. ProgressValue updates the fill, raises the value event and then re-checks every star,
 * raising the star event when a star becomes reached or unreached. Start clears both event fields,
 * so handlers added before Start are dropped.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace SolneDex.Bubble.Widget
{
	[ExecuteInEditMode]
	public class UIProgressBar : LayoutGroup
	{


		[SerializeField] private Image _backgroundImage;
		[SerializeField] private List<StarProgressBarStar> _starsList;

		private int _value;

		[SerializeField] private StarProgressBarMask _mask;

		public Action<StarProgressBarStar, bool> OnStarStateChangedEvent;

		public event Action<float> OnProgressValueChangedEvent;

		public List<StarProgressBarStar> starsList {
			get { return _starsList; }
		}

		public int m_maxValue{ get; set;}

		protected override void Start ()
		{
			base.Start ();
			_value = 0;
			OnStarStateChangedEvent = null;
			OnProgressValueChangedEvent = null;
		}
	
		public override void CalculateLayoutInputHorizontal ()
		{
			base.CalculateLayoutInputHorizontal ();

			SetLayoutInputForAxis (0, _backgroundImage.preferredWidth, 0, 0);
		
		}

		public override void CalculateLayoutInputVertical ()
		{
			SetLayoutInputForAxis (0, _backgroundImage.preferredHeight, 0, 0);
		}

		public override void SetLayoutHorizontal ()
		{
			float spaceLeft = 0;
			float spaceRight = _backgroundImage.rectTransform.rect.size.x;
			for (int i = 0; i < _starsList.Count; i++) {
				var star = _starsList [i];
				var child = star.GetComponent<RectTransform> ();

				// Maps a star's 0..1 position across the background width: with a width of 400 and
				// a position of 0.5, the star is placed at 200 with a width of 20.
				var posX = (spaceRight - spaceLeft) * star.position + spaceLeft;

				SetChildAlongAxis (child, 0, posX, 20);
			}

		
		}

		public override void SetLayoutVertical ()
		{
			var rt = _mask.GetComponent<RectTransform> ();
			var corners = new Vector3[4];
			rt.GetLocalCorners (corners);

		
			var size = 0f;
			for (int i = 0; i < _starsList.Count; i++) {
				var star = _starsList [i];
				var child = star.GetComponent<RectTransform> ();
				// Every star goes at 0 on the vertical axis with a height of 20.
				SetChildAlongAxis (child, 1, size, 20);
			}

		}

		public int ProgressValue {
			set {
				if (_value == value)
					return;

				// The cast keeps the fraction from truncating to 0: a value of 150 with a max of
				// 300 fills half the mask.
				var progress = (float)value / m_maxValue;
				progress = Mathf.Clamp01 (progress);
			
				_mask.Value = progress;
			
				_value = value;
				if (OnProgressValueChangedEvent != null) {
					OnProgressValueChangedEvent (value);
				}
				UpdateStarState ();
			}
			get { 
				return _value;
			}
		}

		public void SetStarValue (int starIndex, int value)
		{
			var star = _starsList [starIndex];
			star.value = value;
		
			var progress = (float)value / m_maxValue;
			progress = Mathf.Clamp01 (progress);
			star.position = progress;

		}

		public void UpdateStarState ()
		{

			for (int i = 0; i < _starsList.Count; i++) {
				var star = _starsList [i];

				// A star is reached when its threshold is at or below the value, and dropping
				// below the threshold unreaches it. The event fires only when the state actually
				// changes.
				if (star.value <= _value && !star.m_isReached) {
					star.SetReached (true);

					if (OnStarStateChangedEvent != null) {
						OnStarStateChangedEvent (star, true);
					}

				} else {
					if (star.value > _value) {
						if (star.m_isReached) {
							star.SetReached (false);

							if (OnStarStateChangedEvent != null) {
								OnStarStateChangedEvent (star, false);
							}
						}
					}
				}
			
			}
		}

		public int GetNumStarReached ()
		{
			var count = 0;
			for (int i = 0; i < _starsList.Count; i++) {
				var star = _starsList [i];
				if (star.m_isReached) {
					count++;
				}
			}
			return count;
		}

		public void RequestUpdate ()
		{
			LayoutRebuilder.MarkLayoutForRebuild (this.rectTransform);
		}

		public void ResetProgress ()
		{
			// Clears the reached flags and star images without raising the star event. It also
			// bypasses ProgressValue, so the value event is not raised either.
			for (int i = 0; i < _starsList.Count; i++) {
				var star = _starsList [i];
				star.SetReached (false);
				star.SetStarImageOn (false);
		
			}
			_value = 0;
			_mask.Value = 0;
		}
	}
}
