/*
 * Acts as a layout element and layout group that does nothing. Its layout methods are empty, and
 * it reports zero minimum and preferred sizes.
 */
using UnityEngine;
using UnityEngine.UI;

public class DummyLayoutGroup : MonoBehaviour, ILayoutElement, ILayoutGroup {
	#region Public variables

	#endregion

	#region Private variables

	#endregion

	#region Public methods
	public void SetLayoutHorizontal() {

	}

	public void SetLayoutVertical() {

	}

	public void CalculateLayoutInputHorizontal() {

	}

	public void CalculateLayoutInputVertical() {

	}

	public float minWidth { get { return 0; } }
	public float preferredWidth { get { return 0; } }
	/// <summary>
	/// A flexible size of -1 is a negative value, which Unity's LayoutUtility skips when it gathers
	/// properties. So this element expresses no flexible width or height, rather than a flexible
	/// size of zero.
	/// </summary>
	public float flexibleWidth { get { return -1; } }
	public float minHeight { get { return 0; } }
	public float preferredHeight { get { return 0; } }
	public float flexibleHeight { get { return -1; } }
	public int layoutPriority { get { return 0; } }

	#endregion

	#region Private methods

	#endregion
}
