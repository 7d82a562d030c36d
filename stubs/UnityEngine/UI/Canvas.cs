// Stand-in for UnityEngine.Canvas and RenderMode: the UI root's settings and its place on the screen (nothing is drawn).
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
		private const float PlaneDistance = 100f;

		public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; } }
		public Camera worldCamera { get { return m_Camera; } set { m_Camera = value; } }
		public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }
		public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = value; } }

		public bool isRootCanvas
		{
			get { return ParentCanvas(this) == null; }
		}

		// A root canvas not in world space fills the screen: with a camera it lies on the camera's view at the plane
		// distance, as Screen Space - Camera; without one over the screen, a unit a pixel times the scale factor.
		internal void Place()
		{
			RectTransform rt = transform as RectTransform;
			if (rt == null || !isRootCanvas || renderMode == RenderMode.WorldSpace)
				return;
			Vector2 size = new Vector2(Screen.width / m_ScaleFactor, Screen.height / m_ScaleFactor);
			if (rt.sizeDelta != size)
				rt.sizeDelta = size;
			if (m_Camera == null) {
				rt.rotation = Quaternion.identity;
				rt.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
				rt.localScale = Vector3.one * m_ScaleFactor;
				return;
			}
			Transform cam = m_Camera.transform;
			rt.rotation = cam.rotation;
			rt.position = cam.position + cam.rotation * new Vector3(0f, 0f, PlaneDistance);
			rt.localScale = Vector3.one * (2f * m_Camera.orthographicSize / m_Camera.pixelHeight * m_ScaleFactor);
		}

		// The engine places the enabled canvases each frame before the scripts run.
		internal static void PlaceAll()
		{
			foreach (Canvas canvas in FindObjectsOfType<Canvas>())
				if (canvas.enabled)
					canvas.Place();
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
