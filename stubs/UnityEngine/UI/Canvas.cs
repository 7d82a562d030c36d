// Stand-in for UnityEngine.Canvas and RenderMode: the UI root's settings (nothing is drawn).
namespace UnityEngine
{
	public enum RenderMode
	{
		WorldSpace = 2
	}

	public class Canvas : Behaviour
	{
		[SerializeField] private RenderMode m_RenderMode;
		[SerializeField] private Camera m_Camera;
		[SerializeField] private string m_SortingLayerName = "Default";
		private float m_ScaleFactor = 1f;

		public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; } }
		public Camera worldCamera { get { return m_Camera; } set { m_Camera = value; } }
		public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }
		public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = value; } }

		public bool isRootCanvas
		{
			get { return ParentCanvas(this) == null; }
		}

		// The nearest enabled canvas above this one's object.
		private static Canvas ParentCanvas(Canvas canvas)
		{
			for (Transform t = canvas.transform.parent; t != null; t = t.parent) {
				Canvas c = t.GetComponent<Canvas>();
				if (c != null && c.enabled)
					return c;
			}
			return null;
		}
	}
}
