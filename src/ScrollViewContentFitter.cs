/*
 * Resizes this RectTransform's height to fit every row of a GridLayoutGroup, so a scroll view can
 * scroll through all of its cells. calculateHeight must be called after the grid's children
 * change.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollViewContentFitter : MonoBehaviour {
	private RectTransform m_RectTransform;
	public GridLayoutGroup m_contentGrid;
	// Use this for initialization
	void Awake () {
		m_RectTransform = gameObject.GetComponent<RectTransform>();
	}
	
	public void calculateHeight () {
		// A float, so the division below is not truncated; childCount also counts inactive
		// children.
		float childs = m_contentGrid.transform.childCount;
		// For example, 7 children with constraintCount 3 give ceil(2.33) = 3 rows.
		float rowValue = Mathf.Ceil(childs / m_contentGrid.constraintCount);
		float calculatedHeight = m_contentGrid.cellSize.y * rowValue;
		// Spacing is added once per row, last row included; with cell height 100 and spacing 10, 3
		// rows give 300 + 30 = 330.
		float calculatedSpacing = m_contentGrid.spacing.y * rowValue;
		float final = calculatedHeight + calculatedSpacing;
		m_RectTransform.sizeDelta = new Vector2(m_RectTransform.rect.width, final);
	}
}
