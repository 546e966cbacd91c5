/*
 * Holds the swipe-hint transforms and the canvas scaler for other scripts to reach.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialReferences : MonoBehaviour {

    public RectTransform swipeLeft;
    public RectTransform swipeRight;
    public RectTransform swipeUp;

    public CanvasScaler scaler;
}
