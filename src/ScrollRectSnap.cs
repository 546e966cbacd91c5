using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Snaps a ScrollRect to evenly spaced pages and treats a fast swipe as a one-page move.
/// </summary>
public class ScrollRectSnap : MonoBehaviour, IEventSystemHandler, IDragHandler, IEndDragHandler {
 
	[ShowOnly] [SerializeField] private int activeHorizontalIndex;
	public int ActiveHorizontalIndex { get { return activeHorizontalIndex;} }
	[ShowOnly] [SerializeField] private int activeVerticalIndex;
	public int ActiveVerticalIndex { get { return activeVerticalIndex;} }
	
	private ScrollRect scroll;

	private ScrollViewTwinController twinController;
	
	
	/// <summary>
	/// These are normalized scroll positions, one per page, from 0 to 1.
	/// </summary>
	private float[] horizontalPoints;
	private float[] verticalPoints;
	
	private float horizontalStepSize;
	private float verticalStepSize;
	
	
	private bool isLerpingHorizontally;
	private float targetHorizontalPosition;
	
	private bool isLerpingVertically;
	private float targetVerticalPosition;
	
	
	[Tooltip("How many horizontal screens or pages are there within the content (steps)")]
	public int screensHorizontally = 1;
	
	[Tooltip("How many vertical screens or pages are there within the content (steps)")]
	public int screensVertically = 1;
	
	[Tooltip("How quickly the GUI snaps to each panel")]
	public float snapSpeed = 20;
	
	[Tooltip("How fast has the scroll velocity to be to be recognized as a swipe.")]
	public float inertiaCutoffMagnitude = 400;
	
	[Tooltip("Snap horizontally")]
	public bool snapInHorizontally = true;
	
	[Tooltip("Snap vertically")]
	public bool snapInVertically = true;
	
	// Internal storage for the horizontally nearest point to the scroll handle when the user ends dragging.
	private int nearestHorizontalDragStart;
	
	// Internal storage for the vertically nearest point to the scroll handle when the user ends dragging.
	private int nearestVerticalDragStart;
	
	// Internal storage to realize when the user first starts dragging.
	private bool dragInit = true;
	
	
	/// <summary>
	/// If the drag ended on its starting page but faster than the cutoff, it moves one page in the
	/// swipe direction. Negative x velocity means the next index.
	/// </summary>
	public void OnEndDrag(PointerEventData eventData) {
		int nearestHorizontal = FindNearestH(scroll.horizontalNormalizedPosition);
		int nearestVertical = FindNearestV(scroll.verticalNormalizedPosition);
		
		// After the user finished dragging, check if the nearest horizontal point has changed since beginning the drag movement.
		if (nearestHorizontal == nearestHorizontalDragStart) {
			
			// If not, check if there was a lot of velocity.
			if (scroll.velocity.sqrMagnitude > (inertiaCutoffMagnitude*inertiaCutoffMagnitude)) {
				
				// If there was lots of velocity, move in that direction.
				if (scroll.velocity.x < 0)
					nearestHorizontal = nearestHorizontalDragStart + 1; else
					if (scroll.velocity.x > 1)
						nearestHorizontal = nearestHorizontalDragStart - 1;
				
				// Constrain horizontal value.
				nearestHorizontal = Mathf.Clamp(nearestHorizontal, 0, horizontalPoints.Length-1);
			}
		}
		
		// After the user finished dragging, check if the nearest vertical point has changed since beginning the drag movement.
		if (nearestVertical == nearestVerticalDragStart) {
			
			// If not, check if there was a lot of velocity.
			if (scroll.velocity.sqrMagnitude > (inertiaCutoffMagnitude*inertiaCutoffMagnitude)) {
				
				// If there was lots of velocity, move in that direction.
				if (scroll.velocity.y < 0)
					nearestVertical = nearestVerticalDragStart + 1; else
					if (scroll.velocity.y > 1)
						nearestVertical = nearestVerticalDragStart - 1;
				
				// Constrain vertical value.
				nearestVertical = Mathf.Clamp(nearestVertical, 0, verticalPoints.Length-1);
			}
		}
		
		// StartSnap updates activeHorizontalIndex, which the twin update and PublishChanges then
		// read.
		StartSnap(nearestHorizontal, nearestVertical);
		
		if (twinController)
			twinController.UpdateTwin();

        PublishChanges();
    }
	
	public void OnDrag(PointerEventData eventData) {
		
		// If it's the first drag event, remember the nearest horizontal grid point.
		if (dragInit) {
			// The start page is the active index, not the raw scroll position.
			nearestHorizontalDragStart = activeHorizontalIndex;
			nearestVerticalDragStart = activeVerticalIndex;
			
			dragInit = false;
		}
		
		// Stop lerping, since the user wants to move the Scroll Rect now.
		isLerpingHorizontally = false;
		isLerpingVertically = false;
	}

	public void ScrollToHorizontalIndex(int _index)
	{
		// The valid range follows screensHorizontally.
		if (_index < 0 || _index >= screensHorizontally)
		{
			Debug.LogError("Invalid scroll index " + _index);
			return;
		}

		// Since we are skipping OnDrag to avoid deceleration when incrementing via next/previous button, 
		// make sure to run it manually to initialize the process.
		OnDrag(null);

		// Directly start the snapping without further waiting.
		StartSnap(_index, activeVerticalIndex);

		// Publish changes to the UI.
		PublishChanges();
	}
	
	public void TryUpdateTwin() {
		if (twinController)
			twinController.UpdateTwin();
	}
	
	void Awake () {
		if (screensHorizontally > 0) {
			horizontalPoints = new float[screensHorizontally];
			// For example, 4 screens give points 0, 1/3, 2/3 and 1. One screen gives {0}.
			horizontalStepSize = screensHorizontally > 1 ? 1f / (screensHorizontally-1) : 0f;
			
			for (int i = 0; i < screensHorizontally; i++) {
				horizontalPoints[i] = i*horizontalStepSize;
			}
		} else horizontalPoints = new float[] { 0 };
		
		if (screensVertically > 0) {
			verticalPoints = new float[screensVertically];
			verticalStepSize = screensVertically > 1 ? 1f / (screensVertically-1) : 0f;
			
			for (int i = 0; i < screensVertically; i++) {
				verticalPoints[i] = i*verticalStepSize;
			}
		} else verticalPoints = new float[] { 0 };
	}
	
	void Start () {
		scroll = gameObject.GetComponent<ScrollRect>();

        // Inertia keeps velocity available for swipe detection in OnEndDrag.
        scroll.inertia = true;
		
		twinController = gameObject.GetComponent<ScrollViewTwinController> ();
	}
	
	void Update () {
		// When user scrolls with mouse or touch, pretty much end the snap, and honor the scroll.
		if (isLerpingHorizontally) {
			// Each frame covers snapSpeed * deltaTime of the remaining distance. Once that product
			// reaches 1, the view jumps straight to the target.
			scroll.horizontalNormalizedPosition = Mathf.Lerp(scroll.horizontalNormalizedPosition, targetHorizontalPosition, snapSpeed * Time.deltaTime);
			
			if (Mathf.Approximately(scroll.horizontalNormalizedPosition, targetHorizontalPosition)) {
				isLerpingHorizontally = false;
			}
		}
		
		// When user scrolls with mouse or touch, pretty much end the snap, and honor the scroll.
		if (isLerpingVertically) {
			scroll.verticalNormalizedPosition = Mathf.Lerp(scroll.verticalNormalizedPosition, targetVerticalPosition, snapSpeed * Time.deltaTime);
			if (Mathf.Approximately(scroll.verticalNormalizedPosition, targetVerticalPosition)) {
				Debug.Log("Stop vertical lerp.");
				isLerpingVertically = false;
			}
		}
	}
	
	// Find the internal storage point closest to a horizontal value.
	public int FindNearestH (float f) {
		float distance = Mathf.Infinity;
		int output = 0;
		
		for (int i = 0; i < horizontalPoints.Length; i++) {
			// Because the comparison is strict, a tie keeps the lower index.
			if (Mathf.Abs(horizontalPoints[i] - f) < distance) {
				distance = Mathf.Abs(horizontalPoints[i] - f);
				output = i;
			}
		}
		
		return output;
	}
	
	// Find the internal storage point closest to a vertical value.
	private int FindNearestV (float f) {
		float distance = Mathf.Infinity;
		int output = 0;
		
		for (int i = 0; i < verticalPoints.Length; i++) {
			if (Mathf.Abs(verticalPoints[i] - f) < distance) {
				distance = Mathf.Abs(verticalPoints[i] - f);
				output = i;
			}
		}
		
		return output;
	}

	private void PublishChanges()
	{
        // The horizontal index selects the project, so the definition list needs at least
        // screensHorizontally entries.
        ProjectDefinition activeProject = ProjectManager.Instance.m_projectDefinitions.projectDefinitions[activeHorizontalIndex];
        ProjectsUIManager.Instance.materialController.Fill (Preferences.GetTotalResources(), activeProject);
        ProjectsUIManager.Instance.UpdateProjects();
	}
	
	private void StartSnap (int _targetH, int _targetV) {
		float hPos = Mathf.Clamp(scroll.horizontalNormalizedPosition, 0f, 1f);
		float vPos = Mathf.Clamp(scroll.verticalNormalizedPosition, 0f, 1f);
		
		if ((scroll.horizontal && (snapInHorizontally) && hPos >= 0f && hPos <= 1f)) {
			targetHorizontalPosition = horizontalPoints [_targetH];	
			isLerpingHorizontally = true;
		}
		if ( (scroll.vertical && (snapInVertically) && vPos >= 0f && vPos <= 1f)) {
			targetVerticalPosition = verticalPoints[_targetV];	
			isLerpingVertically = true;
		}

        // The swipe sound plays only when the page actually changes.
        if (_targetH > ActiveHorizontalIndex)
        {
            SoundManager.Instance.PlaySound("Menu/Swipe_Rechts");
        }
        else if (_targetH < ActiveHorizontalIndex)
        {
            SoundManager.Instance.PlaySound("Menu/Swipe_links");
        }
		activeHorizontalIndex = _targetH;
		activeVerticalIndex = _targetV;
		// This re-arms OnDrag to record a fresh start page on the next drag.
		dragInit = true;
	}
}
