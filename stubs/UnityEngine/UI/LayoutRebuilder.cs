// Stand-in for UnityEngine.UI.LayoutRebuilder: marks layout roots dirty and runs the layout pass on them (horizontal, then vertical).
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public static class LayoutRebuilder
	{
		private static readonly List<RectTransform> s_PendingRoots = new List<RectTransform>();

		// The root is the topmost rect reached through parents that hold an active layout group.
		public static void MarkLayoutForRebuild(RectTransform rect)
		{
			if (rect == null)
				return;
			RectTransform root = rect;
			while (true) {
				RectTransform parent = root.parent as RectTransform;
				if (parent == null || Live<ILayoutGroup>(parent).Count == 0)
					break;
				root = parent;
			}
			if (root == rect && Live<ILayoutController>(root).Count == 0)
				return;
			if (!s_PendingRoots.Contains(root))
				s_PendingRoots.Add(root);
		}

		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
		{
			Rebuild(layoutRoot);
		}

		// The frame's layout pass; the engine calls it once a frame after LateUpdate. Roots marked while it
		// runs wait for the next pass.
		public static void RunPendingRebuilds()
		{
			if (s_PendingRoots.Count == 0)
				return;
			List<RectTransform> roots = new List<RectTransform>(s_PendingRoots);
			s_PendingRoots.Clear();
			roots.Sort((a, b) => Depth(a).CompareTo(Depth(b)));
			foreach (RectTransform root in roots) {
				if (root == null || !root.gameObject.activeInHierarchy)
					continue;
				Rebuild(root);
			}
		}

		private static void Rebuild(RectTransform root)
		{
			Calculate(root, e => e.CalculateLayoutInputHorizontal());
			Control(root, c => c.SetLayoutHorizontal());
			Calculate(root, e => e.CalculateLayoutInputVertical());
			Control(root, c => c.SetLayoutVertical());
		}

		// Children first, and only below a layout group, since only groups read their children's sizes.
		private static void Calculate(RectTransform rect, System.Action<ILayoutElement> action)
		{
			if (rect == null || !rect.gameObject.activeInHierarchy)
				return;
			if (Live<ILayoutGroup>(rect).Count > 0) {
				for (int i = 0; i < rect.childCount; i++)
					Calculate(rect.GetChild(i) as RectTransform, action);
			}
			foreach (ILayoutElement element in Live<ILayoutElement>(rect))
				action(element);
		}

		// Self controllers size the rect before groups place its children; then the children are handled.
		private static void Control(RectTransform rect, System.Action<ILayoutController> action)
		{
			if (rect == null || !rect.gameObject.activeInHierarchy)
				return;
			List<ILayoutController> controllers = Live<ILayoutController>(rect);
			if (controllers.Count == 0)
				return;
			foreach (ILayoutController controller in controllers) {
				if (controller is ILayoutSelfController)
					action(controller);
			}
			foreach (ILayoutController controller in controllers) {
				if (!(controller is ILayoutSelfController))
					action(controller);
			}
			for (int i = 0; i < rect.childCount; i++)
				Control(rect.GetChild(i) as RectTransform, action);
		}

		internal static List<T> Live<T>(RectTransform rect) where T : class
		{
			List<T> result = new List<T>();
			foreach (Component component in rect.GetComponents<Component>()) {
				T item = component as T;
				if (item != null && IsLive(component))
					result.Add(item);
			}
			return result;
		}

		internal static bool IsLive(Component component)
		{
			if (component == null || !component.gameObject.activeInHierarchy)
				return false;
			Behaviour behaviour = component as Behaviour;
			return behaviour == null || behaviour.enabled;
		}

		private static int Depth(Transform t)
		{
			int depth = 0;
			for (Transform p = t.parent; p != null; p = p.parent)
				depth++;
			return depth;
		}
	}
}
