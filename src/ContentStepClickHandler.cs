using UnityEngine;
using UnityEngine.EventSystems;

public class ContentStepClickHandler : MonoBehaviour, IPointerClickHandler {

	// Store the index of this content step here.
	// If it's the 3rd element in the scroll rect, the index is 2 (0-based).
	[SerializeField] private int index;
	public int Index { get { return index; } set { index = value;} }

	private ScrollRectSnap scrollRectSnap;

	/// <summary>
	/// A click scrolls the main project view to this step's page. The twin list is then brought in
	/// line, if one is present.
	/// </summary>
	public void OnPointerClick (PointerEventData eventData) {
		
		// cache the reference;
		if (!scrollRectSnap) scrollRectSnap = ProjectsUIManager.Instance.mainProjectsScrollView.GetComponent<ScrollRectSnap>();
		
		// Use the ScrollRectSnap component to execute the scroll.
		scrollRectSnap.ScrollToHorizontalIndex(index);	
		
		// Update twin, if any.
		ScrollViewTwinController twinController = scrollRectSnap.GetComponent<ScrollViewTwinController>();
		if (twinController)
			twinController.UpdateTwin();

	}


}
