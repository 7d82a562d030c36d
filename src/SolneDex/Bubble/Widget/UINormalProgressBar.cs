/*
 * Layout group that sizes itself to its background image and fills a mask image in proportion to
 * an integer value over a float maximum. ProgressValue clamps value/_max into 0..1, writes the
 * result to the mask and raises a change event. setupMax ignores zero or negative maxima, so _max
 * stays positive and starts at 1. The layout sizes the mask to its image's preferred size.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble.Widget
{
	[ExecuteInEditMode]
	public class UINormalProgressBar : LayoutGroup
	{
		public event Action<float> OnProgressValueChangedEvent;
		[SerializeField] private Image _backgroundImage;
		private int _value;

		[SerializeField] private StarProgressBarMask _mask;
		private float _max = 1;

		protected override void Awake ()
		{
			base.Awake ();
		}

		protected override void Start ()
		{
			base.Start ();
		}
	
		public void setupMax (float max)
		{
			if (max <= 0)
				return;
			_max = max;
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
			var child = _mask.GetComponent<RectTransform> ();
			var maskImg = _mask.maskImage;
			child.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, maskImg.preferredWidth);
			child.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, maskImg.preferredHeight);
		}

		public override void SetLayoutVertical ()
		{
			var rt = _mask.GetComponent<RectTransform> ();
			var corners = new Vector3[4];
			rt.GetLocalCorners (corners);

		
		}

		public int ProgressValue {
			set {
				// Setting the same value again does nothing and raises no event.
				if (_value == value)
					return;
			
				// value is an int but _max is a float, so this is float division: 30 with a max of
				// 120 gives 0.25.
				var progress = value / _max;
				progress = Mathf.Clamp01 (progress);
			
				_mask.Value = progress;
			
				_value = value;
				if (OnProgressValueChangedEvent != null) {
					OnProgressValueChangedEvent (value);
				}
			
			}
			get { 
				return _value;
			}
		}

		public void RequestUpdate ()
		{
			LayoutRebuilder.MarkLayoutForRebuild (rectTransform);
		}

		public void ResetProgress ()
		{
			// Writes the fields directly, so no change event is raised.
			_value = 0;
			_mask.Value = 0;
		}
	}
}
