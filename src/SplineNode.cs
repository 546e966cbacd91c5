using UnityEngine;

/// <summary>
/// Start and end are this node's segment as fractions of the spline length, written by Spline's
/// gizmo pass. overrideStrength keeps that pass from rewriting the strengths.
/// </summary>
[AddComponentMenu("Computation/Spline Node")]
public class SplineNode : MonoBehaviour
{
    /// <summary>
    /// Start value
    /// </summary>
    public float start;

    /// <summary>
    /// End value
    /// </summary>
    public float end;

    /// <summary>
    /// Incoming spline strength
    /// </summary>
    public float inStrength;

    /// <summary>
    /// Outgoing spline strength
    /// </summary>
    public float outStrength;

    /// <summary>
    /// 'Tick' to lock our strengths
    /// </summary>
    public bool overrideStrength;

    /// <summary>
    /// Vertical offsets
    /// </summary>
    public float[] verticalOffsets;

    private void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireSphere(transform.position, 0.2f);
    }
}
