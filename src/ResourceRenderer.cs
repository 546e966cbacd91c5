/*
 * Draws a resource stack as a fill bar: a mask clipped to the filled share, with the amount image
 * stretched inversely inside it so its artwork keeps the full width. displayData sets the target
 * share either at once or as a linear animation that Update advances each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ResourceRenderer : MonoBehaviour {
	public enum ResourceType {
		tools,
		supplies,
		decorations
	};
	private ResourceType resourceType;

	public int id;

	[SerializeField] private Image m_amountImage;
	[SerializeField] private RectTransform m_mask;
	[SerializeField] private Image m_shadowImage;

	[SerializeField] private Image m_CostImage;
	public Color m_prizeColor;
	private Color m_transparentPrizeColor;

	private bool m_isSmoothing;

	private float m_currentPortion;
	private float m_nextPortion;
	private float m_portionDifference;
	private float m_smoothTime;
	private float m_smoothTimer;

	// Use this for initialization
	void Start () {
		m_transparentPrizeColor = new Color (m_prizeColor.r,m_prizeColor.g,m_prizeColor.b,0);
	}
	
	// Update is called once per frame
	void Update () {
		if (m_isSmoothing) {
			m_smoothTimer -= Time.deltaTime;
			if (m_smoothTimer <= 0.0f) {
				m_isSmoothing = false;
				m_shadowImage.enabled = false;
				m_currentPortion = m_nextPortion;
				if (m_currentPortion > 0) {
					m_amountImage.rectTransform.anchorMax = new Vector2 (1 / m_currentPortion, 1);
				} else {
					m_amountImage.rectTransform.anchorMax = new Vector2 (float.PositiveInfinity, 1);
				}
				m_mask.anchorMax = new Vector2 (m_currentPortion, 1);
				return;
			} 

			// Moves linearly toward the target as the timer runs down: going from 0.2 to 0.6 over
			// 1 s with 0.5 s left gives 0.6 - 0.4 × 0.5 = 0.4.
			m_currentPortion = m_nextPortion - m_portionDifference * ( m_smoothTimer / m_smoothTime);
			m_amountImage.rectTransform.anchorMax = new Vector2 (1 / m_currentPortion, 1);
			m_mask.anchorMax = new Vector2 (m_currentPortion, 1);
		}
	}

	public void displayData (int count, int stackSize, bool showCost = false ,bool smooth = false, float smoothTime = 0.0f) {
		float portion;
		float imagePortion;
		portion = ((float)count / (float)stackSize);
		if (portion > 0 && portion < 1.0f) {
			m_shadowImage.enabled = true;
			// The inverse width keeps the image full size inside the narrower mask: a count of 3
			// out of 4 gives a mask of 0.75 and an image of 1/0.75 ≈ 1.33, and 1.33 × 0.75 = 1.
			imagePortion = 1 / portion;	
		} else {
			m_shadowImage.enabled = false;
			if (portion <= float.Epsilon) {
				imagePortion = float.PositiveInfinity;
			}
			else {
				imagePortion = 1.0f;
			}
		}
		m_nextPortion = portion;
		//animation
		if (smooth && smoothTime > 0.0f) {			
			//if other animation is running just change the Ending point				
			m_isSmoothing = true;
			m_smoothTime = smoothTime;
			m_smoothTimer = m_smoothTime;
			// The difference is taken from the current share, which may be mid-animation, so a new
			// target continues from where the bar already is.
			m_portionDifference = m_nextPortion - m_currentPortion;
		} else {
			m_currentPortion = m_nextPortion;
			m_amountImage.rectTransform.anchorMax = new Vector2 (imagePortion,1);
			m_mask.anchorMax = new Vector2 (portion,1);
		}
		//Cost
		if (showCost) {
			m_CostImage.color = m_prizeColor;
		} else{
			m_CostImage.color = m_transparentPrizeColor;
		}
	}

}
