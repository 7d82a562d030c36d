// Stand-in for UnityEngine.EventSystems.EventSystem and RaycastResult: the current event system and the UI graphics under a pointer.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public struct RaycastResult
	{
		public GameObject gameObject { get; set; }
	}

	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }

		protected override void OnEnable()
		{
			base.OnEnable();
			current = this;
		}

		protected override void OnDisable()
		{
			if (current == this)
				current = null;
			base.OnDisable();
		}

		public bool IsPointerOverGameObject()
		{
			var results = new List<RaycastResult>();
			RaycastAll(new PointerEventData(this) { position = Input.mousePosition }, results);
			return results.Count > 0;
		}

		// The active graphics taking raycasts whose screen rect holds the pointer, the one drawn on top first: canvases
		// over the screen above those on a camera, a camera of greater depth above, then a later root or child above.
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			var hits = new List<KeyValuePair<float, GameObject>>();
			var corners = new Vector3[4];
			foreach (GameObject root in Engine.RootObjects()) {
				foreach (Graphic graphic in root.GetComponentsInChildren<Graphic>(false)) {
					Canvas canvas = RaycastCanvas(graphic.transform);
					if (!graphic.enabled || !graphic.raycastTarget || canvas == null)
						continue;
					graphic.rectTransform.GetLocalCorners(corners);
					Camera cam = canvas.worldCamera;
					Vector2 min = ToScreen(cam, graphic.transform.TransformPoint(corners[0]));
					Vector2 max = ToScreen(cam, graphic.transform.TransformPoint(corners[2]));
					Vector2 p = eventData.position;
					if (p.x >= Mathf.Min(min.x, max.x) && p.x <= Mathf.Max(min.x, max.x) && p.y >= Mathf.Min(min.y, max.y) && p.y <= Mathf.Max(min.y, max.y))
						hits.Add(new KeyValuePair<float, GameObject>(cam == null ? float.MaxValue : cam.depth, graphic.gameObject));
				}
			}
			hits.Reverse();
			raycastResults.Clear();
			raycastResults.AddRange(hits.OrderByDescending(h => h.Key).Select(h => new RaycastResult { gameObject = h.Value }));
		}

		static Vector2 ToScreen(Camera cam, Vector3 world)
		{
			return cam != null ? cam.WorldToScreenPoint(world) : world;
		}

		// The root canvas above t, or null when there is none or a canvas or canvas group on the way takes no raycasts.
		static Canvas RaycastCanvas(Transform t)
		{
			Canvas root = null;
			for (; t != null; t = t.parent) {
				Canvas canvas = t.GetComponent<Canvas>();
				CanvasGroup group = t.GetComponent<CanvasGroup>();
				if ((canvas != null && !canvas.enabled) || (group != null && group.enabled && !group.blocksRaycasts))
					return null;
				if (canvas != null)
					root = canvas;
			}
			return root;
		}
	}
}
