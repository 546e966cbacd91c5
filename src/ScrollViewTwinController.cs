using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Script to act upon a ScrollRect (only horizontal scroll implemented for now)
/// </summary>
public class ScrollViewTwinController : MonoBehaviour, IEventSystemHandler, IEndDragHandler {

	// Twin scroll that mimics this scroll.
	public ScrollRect twinScrollRect;
	
	private ScrollRect scrollRect;
	private ScrollRectSnap scrollRectSnap;
	private ScrollRectSnap twinScrollRectSnap;
	
	private bool isAutoScrollingTwin = false;
	
	void Start () {
		scrollRect = gameObject.GetComponent<ScrollRect> ();
		scrollRectSnap = gameObject.GetComponent<ScrollRectSnap> ();
		twinScrollRectSnap = twinScrollRect.gameObject.GetComponent<ScrollRectSnap> ();
	}
	
	/// <summary>
	/// When a snap component is present, it calls UpdateTwin itself after snapping, so returning
	/// here avoids a second update.
	/// </summary>
	public void OnEndDrag(PointerEventData eventData) {
		
		// Stop if our scroll has a snap component also (only then it could update more than once a second)
		if (scrollRectSnap) return;
		
		UpdateTwin ();
	}

	public void UpdateTwin() {
		// Update twin
		if (twinScrollRectSnap) {
			// The twin takes our active page index, or without our own snap the twin's page nearest
			// our position. That index must be within the twin's own page count, or the twin logs
			// an error.
			twinScrollRectSnap.ScrollToHorizontalIndex (scrollRectSnap ? scrollRectSnap.ActiveHorizontalIndex
				: twinScrollRectSnap.FindNearestH (scrollRect.horizontalNormalizedPosition));
		} else {
			// twin doesn't snap, so update horizontal normalized position directly.
			twinScrollRect.horizontalNormalizedPosition = scrollRect.horizontalNormalizedPosition;
        }
        // The materials are refreshed after every twin update.
        ProjectsUIManager.Instance.updateMaterials ();
	}
	
}
