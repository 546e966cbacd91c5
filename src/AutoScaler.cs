/*
 * Scales the object to m_InitialScale times a curve value, restarting the curve at time zero each
 * time the object is enabled.
 */
using UnityEngine;

public class AutoScaler : MonoBehaviour {

	public AnimationCurve m_ScaleCurve;
	public Vector3 m_InitialScale = Vector3.one;
	public float m_Duration = .5f;

	public float scaleStarted;

	void OnEnable() {
		float t = m_ScaleCurve.Evaluate (0);
		transform.localScale = m_InitialScale * t;
		scaleStarted = Time.time; 
	}

	void Update () {
		// Normalized time reaches 1 after m_Duration seconds; after that, the curve's wrap mode
		// decides the value.
		float t = m_ScaleCurve.Evaluate ((Time.time - scaleStarted) / m_Duration);
		transform.localScale = m_InitialScale * t;
	}
}
