using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the splines of the game scene; SceneManager empties the list when it is enabled.
/// </summary>
public class SplineController : MonoBehaviour
{
    [SerializeField]
    private List<Spline> m_Splines = new List<Spline>();

    public void ClearSplines()
    {
        m_Splines.Clear();
    }
}
