// Stand-in for UnityEngine.RectTransformUtility: a screen point in a rect's local space, through the camera of its canvas (none: over the screen).
namespace UnityEngine
{
	public static class RectTransformUtility
	{
		// The cameras are orthographic and face the canvases, so the point seen through the camera lies straight in front of the rect.
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			Vector3 world = cam == null ? (Vector3)screenPoint : cam.ScreenToWorldPoint(screenPoint);
			localPoint = rect.InverseTransformPoint(world);
			return true;
		}
	}
}
