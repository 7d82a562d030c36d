// Stand-in for the UnityEngine.UI layout interfaces: elements report sizes, controllers set rects.
namespace UnityEngine.UI
{
	public interface ILayoutElement
	{
		void CalculateLayoutInputHorizontal();
		void CalculateLayoutInputVertical();
		float minWidth { get; }
		float preferredWidth { get; }
		float flexibleWidth { get; }
		float minHeight { get; }
		float preferredHeight { get; }
		float flexibleHeight { get; }
		int layoutPriority { get; }
	}

	public interface ILayoutController
	{
		void SetLayoutHorizontal();
		void SetLayoutVertical();
	}

	// Controls its children's rects.
	public interface ILayoutGroup : ILayoutController { }

	// Controls its own rect.
	public interface ILayoutSelfController : ILayoutController { }
}
