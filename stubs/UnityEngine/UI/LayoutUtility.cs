// Stand-in for UnityEngine.UI.LayoutUtility: the min, preferred and flexible size of a rect from the layout elements on it.
namespace UnityEngine.UI
{
	public static class LayoutUtility
	{
		public static float GetMinSize(RectTransform rect, int axis)
		{
			return axis == 0 ? GetLayoutProperty(rect, e => e.minWidth, 0) : GetLayoutProperty(rect, e => e.minHeight, 0);
		}

		// Never below the min size.
		public static float GetPreferredSize(RectTransform rect, int axis)
		{
			float preferred = axis == 0 ? GetLayoutProperty(rect, e => e.preferredWidth, 0) : GetLayoutProperty(rect, e => e.preferredHeight, 0);
			return Mathf.Max(GetMinSize(rect, axis), preferred);
		}

		public static float GetFlexibleSize(RectTransform rect, int axis)
		{
			return axis == 0 ? GetLayoutProperty(rect, e => e.flexibleWidth, 0) : GetLayoutProperty(rect, e => e.flexibleHeight, 0);
		}

		// Among the active elements whose value is set (not negative), the highest layoutPriority wins;
		// equal priorities give the largest value. With none set, the default.
		public static float GetLayoutProperty(RectTransform rect, System.Func<ILayoutElement, float> property, float defaultValue)
		{
			if (rect == null)
				return 0;
			float result = defaultValue;
			int bestPriority = int.MinValue;
			foreach (Component component in rect.GetComponents<Component>()) {
				ILayoutElement element = component as ILayoutElement;
				if (element == null || !LayoutRebuilder.IsLive(component))
					continue;
				float value = property(element);
				if (value < 0)
					continue;
				int priority = element.layoutPriority;
				if (priority > bestPriority) {
					bestPriority = priority;
					result = value;
				}
				else if (priority == bestPriority && value > result) {
					result = value;
				}
			}
			return result;
		}
	}
}
