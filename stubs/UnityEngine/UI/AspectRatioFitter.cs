// Stand-in for UnityEngine.UI.AspectRatioFitter: keeps its rect at the aspect ratio, one side following the other.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class AspectRatioFitter : UIBehaviour, ILayoutSelfController
	{
		public enum AspectMode
		{
			None = 0,
			WidthControlsHeight = 1,
			HeightControlsWidth = 2
		}

		[SerializeField] private AspectMode m_AspectMode = AspectMode.None;
		[SerializeField] private float m_AspectRatio = 1;

		public AspectMode aspectMode { get { return m_AspectMode; } set { if (m_AspectMode != value) { m_AspectMode = value; UpdateRect(); } } }
		public float aspectRatio { get { return m_AspectRatio; } set { if (m_AspectRatio != value) { m_AspectRatio = value; UpdateRect(); } } }

		// The fit happens whenever the rect or the settings change, not in the layout pass.
		public virtual void SetLayoutHorizontal() { }
		public virtual void SetLayoutVertical() { }

		protected override void OnEnable()
		{
			base.OnEnable();
			UpdateRect();
		}

		protected override void OnRectTransformDimensionsChange()
		{
			UpdateRect();
		}

		private void UpdateRect()
		{
			if (!IsActive())
				return;
			RectTransform rect = transform as RectTransform;
			if (m_AspectMode == AspectMode.WidthControlsHeight)
				rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rect.rect.width / m_AspectRatio);
			else if (m_AspectMode == AspectMode.HeightControlsWidth)
				rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rect.rect.height * m_AspectRatio);
		}
	}
}
