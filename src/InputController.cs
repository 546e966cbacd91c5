using UnityEngine;
public class InputController : MonoBehaviour {

	public enum SwipeDirection{ left, right, up, down };

	//SWIPE PARAMS
	private const float minSwipeDistX = 50;
	private const float minSwipeDistY = 50;

	private Vector2 startPos;
	private bool isSwipe  = false;
	private bool isTouch  = false;

	public delegate void OnSwipeEvent( SwipeDirection swipeDirection );
	public static event  OnSwipeEvent onSwipeEvent;

	void Update ()
	{

		// track a single touch as a swipe
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			// Only the first touch is followed; any further fingers are ignored.
			if (Input.touchCount > 0)
			{
				Touch touch = Input.touches[0];
				
				switch (touch.phase)
				{
				case TouchPhase.Began:
					startPos 	= touch.position;
					break;
				case TouchPhase.Moved:
					isSwipe 	= true;
					// These are absolute pixel distances per axis, e.g. a start x of 100 and a
					// current x of 160 give distX 60, past the 50 threshold.
					float distX =  (new Vector3(touch.position.x, 0,0) - new Vector3(startPos.x,0,0)).magnitude;
					float distY =  ( new Vector3(0, touch.position.y, 0) - new Vector3(0,startPos.y, 0)).magnitude;
					// X is tested before Y, so a diagonal drag past both thresholds in one frame
					// reports a horizontal move.
					if (distX > minSwipeDistX) 
					{
						var swipeValueX = Mathf.Sign(touch.position.x - startPos.x);
						// isTouch allows one move per touch until the touch ends or is cancelled.
						if (swipeValueX > 0 && !isTouch) {
							isTouch = true;
							Right();
						}
						else if (swipeValueX < 0 && !isTouch) {
							isTouch = true;
							Left();
						}
					}
					// swipe happened along Y-axis
					if (distY > minSwipeDistY)
					{
						var swipeValueY = Mathf.Sign(touch.position.y - startPos.y);
						
						// detect swipe-up
						if (swipeValueY > 0 && !isTouch) {
							isTouch = true;
							Up();
						}
						// detect swipe-down
						else if (swipeValueY < 0 && !isTouch) {
							isTouch = true;
							Down();
						}
					}
					break;
				case TouchPhase.Ended:
				case TouchPhase.Canceled:
					isSwipe 	= false;
					isTouch  	= false;
					break;
				}
			}

		} else{
			// GetButtonDown is true only on the press frame, so holding a key sends one move.
			if(Input.GetButtonDown("Horizontal")) {     //If the player has started to press horizontal axis.
				if(Input.GetAxis("Horizontal") < 0) {   //If it is smaller than 0, then press left.
					Left();
				}
				else if(Input.GetAxis("Horizontal") > 0) {  //If it is larger than 0, then press right.
					Right();
				}
			}

			if(Input.GetButtonDown("Vertical")){
				if (Input.GetAxis ("Vertical") < 0) {   //If it is smaller than 0, then press down.
					Down ();
				} else if (Input.GetAxis ("Vertical") > 0) {  //If it is larger than 0, then press up.
					Up();
				}
			}

			if (Input.GetKeyDown (KeyCode.P)) {
				GameManager.Instance.PauseGame(null);
			}
		}
	}

	void Up(){
		swipeTo(SwipeDirection.up);
	}

	void Down(){
		swipeTo(SwipeDirection.down);
	}

	void Right(){
		swipeTo(SwipeDirection.right);
	}

	void Left(){
		swipeTo(SwipeDirection.left);
	}

	void swipeTo(SwipeDirection dir){
		// The static event is null while nothing subscribes.
		if (onSwipeEvent != null) {
			onSwipeEvent (dir);
		}
	}
}
