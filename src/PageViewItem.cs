/*
 * Serves as a page under the horizontal page layout, storing layout sizes that the layout group
 * writes into it and an index assigned by the page scroll rect. Because of ExecuteInEditMode,
 * Awake also resets these values in the editor.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 版面视图的子物体
/// </summary>
[ExecuteInEditMode]
public class PageViewItem : MonoBehaviour, ILayoutElement {
	#region Public variables
	/// <summary>
	/// Set through SetPageIndex to the page's position among active pages. PageScrollRect uses it
	/// to step to neighbouring pages.
	/// </summary>
	public int m_pageIndex {
		get;
		private set;
	}

	public RectTransform m_rectTr {
		get;
		private set;
	}
	#endregion

	#region Private variables
	#endregion

	#region Public methods
	private void Awake() {
		// These are the starting values until HorizontalPageLayoutGroup overwrites the min and
		// preferred sizes. The flexible values of -1 are negative, so the layout system ignores
		// them.
		minWidth = 0f;
		preferredWidth = 0f;
		flexibleWidth = -1f;
		minHeight = 0f;
		preferredHeight = 0f;
		flexibleHeight = -1f;
		layoutPriority = 0;

		m_rectTr = GetComponent<RectTransform>();
	}

	private void Start() {
	}

	/// <summary>
	/// The page's place among the active pages of the scroll rect.
	/// </summary>
	public void SetPageIndex(int index) {
		m_pageIndex = index;
	}
	#region ILayoutElement
	public void CalculateLayoutInputHorizontal() {
	}
	public void CalculateLayoutInputVertical() {
	}

	/// <summary>
	/// Unlike a fixed ILayoutElement, these properties have public setters, so the layout group can
	/// push the parent's size into the page.
	/// </summary>
	public float minWidth { get; set; }
	public float preferredWidth { get; set; }
	public float flexibleWidth { get; set; }
	public float minHeight { get; set; }
	public float preferredHeight { get; set; }
	public float flexibleHeight { get; set; }
	public int layoutPriority { get; set; }
	#endregion
	#endregion

	#region Private methods
	#endregion
}
