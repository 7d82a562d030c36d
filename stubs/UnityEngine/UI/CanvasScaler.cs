// Stand-in for UnityEngine.UI.CanvasScaler: sets the root canvas's scale factor, then has the canvas size its rect to the screen in canvas units.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class CanvasScaler : UIBehaviour
	{
		public enum ScaleMode
		{
			ConstantPixelSize = 0,
			ScaleWithScreenSize = 1
		}

		[SerializeField] private ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
		[SerializeField] private float m_ScaleFactor = 1f;
		[SerializeField] private Vector2 m_ReferenceResolution = new Vector2(800, 600);
		[SerializeField] private float m_MatchWidthOrHeight;

		protected override void OnEnable()
		{
			base.OnEnable();
			Handle();
		}

		protected virtual void Update()
		{
			Handle();
		}

		// Scale with screen size blends the width and height ratios in log space, so a screen twice as wide and half as high at 0.5 keeps scale 1.
		protected virtual void Handle()
		{
			Canvas canvas = GetComponent<Canvas>();
			if (canvas == null || !canvas.isRootCanvas || canvas.renderMode == RenderMode.WorldSpace)
				return;
			float scale = m_ScaleFactor;
			if (m_UiScaleMode == ScaleMode.ScaleWithScreenSize) {
				float logWidth = System.MathF.Log2(Screen.width / m_ReferenceResolution.x);
				float logHeight = System.MathF.Log2(Screen.height / m_ReferenceResolution.y);
				scale = System.MathF.Pow(2, Mathf.Lerp(logWidth, logHeight, m_MatchWidthOrHeight));
			}
			canvas.scaleFactor = scale;
			canvas.Place();
		}
	}
}
