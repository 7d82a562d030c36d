// Stand-in for the UnityEngine layout value types: RectOffset, TextAnchor and DrivenRectTransformTracker.
namespace UnityEngine
{
	[System.Serializable]
	public class RectOffset
	{
		[SerializeField] private int m_Left;
		[SerializeField] private int m_Right;
		[SerializeField] private int m_Top;
		[SerializeField] private int m_Bottom;

		public RectOffset() { }

		public int left { get { return m_Left; } set { m_Left = value; } }
		public int top { get { return m_Top; } set { m_Top = value; } }
		public int horizontal { get { return m_Left + m_Right; } }
		public int vertical { get { return m_Top + m_Bottom; } }
	}

	public enum TextAnchor
	{
		UpperLeft = 0
	}

	// Records which properties a layout drives; only the editor's inspector reads it, so at run time it keeps nothing.
	public struct DrivenRectTransformTracker
	{
		public void Add(Object driver, RectTransform rectTransform, DrivenTransformProperties drivenProperties) { }

		public void Clear() { }
	}
}
