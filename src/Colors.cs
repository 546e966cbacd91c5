/*
 * Holds shared static UI colors, with each channel given as a 0–255 value and mapped to Unity's
 * 0–1 range by Mathf.InverseLerp.
 */
using UnityEngine;

public class Colors : MonoBehaviour {

	/// <summary>
	/// InverseLerp(0, 255, 201) gives about 0.788 for the red channel.
	/// </summary>
	public static Color m_NorrinoRed = new Color(Mathf.InverseLerp(0, 255, 201), Mathf.InverseLerp(0, 255, 12), Mathf.InverseLerp(0, 255, 15));
	public static Color m_NorrinoGreen = new Color(0/255f, Mathf.InverseLerp(0, 255, 124), Mathf.InverseLerp(0, 255, 52));
	public static Color m_NorrinoGrey = new Color(Mathf.InverseLerp(0, 255, 70), Mathf.InverseLerp(0, 255, 70), Mathf.InverseLerp(0, 255, 70));
	public static Color m_NorrinoDarkGrey = new Color(Mathf.InverseLerp(0, 255, 60), Mathf.InverseLerp(0, 255, 60), Mathf.InverseLerp(0, 255, 60));
	/// <summary>
	/// Only this color sets alpha; the others use the three-argument Color constructor, which gives
	/// alpha 1.
	/// </summary>
	public static Color m_TransparentWhite = new Color(1f, 1f, 1f, .75f);
}
