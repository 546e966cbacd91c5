/**
* A class designed to be added to a GameObject to automatically translate to a specified positon
*/
using UnityEngine;

/// <summary>
/// Each LateUpdate steps m_Target, or this object's own transform when none is set, along the
/// enabled axes toward m_TranslateTarget and optionally turns it toward m_TargetRotation, then
/// turns itself off once every enabled part has arrived.
/// </summary>
public class AutoMoveToPosition : MonoBehaviour
{
    public Transform m_Target;
    public Quaternion m_TargetRotation = Quaternion.identity;
    /// <summary>
    /// An axis left off is never moved and never checked for arrival.
    /// </summary>
    public bool m_TranslateX, m_TranslateY, m_TranslateZ, m_SmoothRotate;
    public float m_RotationSpeed;
    public Vector3 m_TranslateTarget;
    /// <summary>
    /// The step's direction comes from the sign of each component, not from where the target lies,
    /// so each enabled component must point toward its target.
    /// </summary>
    public Vector3 m_MoveUnitsPerSecond;
    /// <summary>
    /// When set, the frame time is measured from realtimeSinceStartup, so movement goes on while
    /// timeScale is 0.
    /// </summary>
    public bool m_IgnoreTimescale;

    private float m_LastRealTime;
    private Rigidbody m_Rigidbody;

    private void Start()
    {
        // The Rigidbody is looked up once, so setting m_Target later does not change which body is
        // driven.
        m_Rigidbody = (m_Target != null ? m_Target : transform).GetComponent<Rigidbody>();
        // Seeding the clock here keeps the first unscaled delta from covering the whole time since
        // startup.
        m_LastRealTime = Time.realtimeSinceStartup;
    }

    /**
     * Autonomously travels distance at specified speed.
     */
    private void LateUpdate()
    {
        float delta = Time.deltaTime;
        if (m_IgnoreTimescale)
        {
            delta = Time.realtimeSinceStartup - m_LastRealTime;
            m_LastRealTime = Time.realtimeSinceStartup;
        }

        Transform thisTransform = m_Target != null ? m_Target : transform;

        // Disabled axes are zeroed; e.g. speed (2, 5, 0) at delta 0.1 with only X on gives a step
        // of (0.2, 0, 0).
        Vector3 distance = Vector3.Scale(m_MoveUnitsPerSecond * delta,
            new Vector3(m_TranslateX ? 1 : 0, m_TranslateY ? 1 : 0, m_TranslateZ ? 1 : 0));

        if (m_TranslateX)
        {
            // When less ground is left than one step, the step is cut to the exact remainder; e.g.
            // 0.15 left with a 0.2 step gives 0.15.
            if (Mathf.Abs(thisTransform.localPosition.x - m_TranslateTarget.x) < Mathf.Abs(distance.x))
            {
                distance.x = m_TranslateTarget.x - thisTransform.localPosition.x;
            }
        }
        if (m_TranslateY)
        {
            if (Mathf.Abs(thisTransform.localPosition.y - m_TranslateTarget.y) < Mathf.Abs(distance.y))
            {
                distance.y = m_TranslateTarget.y - thisTransform.localPosition.y;
            }
        }
        if (m_TranslateZ)
        {
            if (Mathf.Abs(thisTransform.localPosition.z - m_TranslateTarget.z) < Mathf.Abs(distance.z))
            {
                distance.z = m_TranslateTarget.z - thisTransform.localPosition.z;
            }
        }

        bool didRotate = false;

        if (m_SmoothRotate)
        {
            float angleDiff = Quaternion.Angle(thisTransform.localRotation, m_TargetRotation);
            if (angleDiff > Mathf.Epsilon)
            {
                // The turn is capped at m_RotationSpeed degrees per second; e.g. 90 at a delta of
                // 0.02 turns at most 1.8 degrees.
                thisTransform.localRotation = Quaternion.RotateTowards(thisTransform.localRotation, m_TargetRotation,
                    m_RotationSpeed * delta);
                // A rotation this frame keeps the component enabled, so it is turned off only on a
                // frame with nothing left to turn.
                didRotate = true;
            }
        }

        // The step is in the parent's space, like the distances measured on the moved transform;
        // a Rigidbody moves in world space, so its goal goes through the parent.
        Vector3 goal = thisTransform.localPosition + distance;
        // A step that reaches the target lands exactly on it, so float rounding leaves no residue.
        if (m_TranslateX && Mathf.Abs(thisTransform.localPosition.x - m_TranslateTarget.x) <= Mathf.Abs(distance.x)) goal.x = m_TranslateTarget.x;
        if (m_TranslateY && Mathf.Abs(thisTransform.localPosition.y - m_TranslateTarget.y) <= Mathf.Abs(distance.y)) goal.y = m_TranslateTarget.y;
        if (m_TranslateZ && Mathf.Abs(thisTransform.localPosition.z - m_TranslateTarget.z) <= Mathf.Abs(distance.z)) goal.z = m_TranslateTarget.z;
        if (m_Rigidbody != null)
        {
            // The check below reads the transform, so it sees the body's arrival only after the
            // physics move has been applied.
            m_Rigidbody.MovePosition(thisTransform.parent != null ? thisTransform.parent.TransformPoint(goal) : goal);
        }
        else
        {
            thisTransform.localPosition = goal;
        }

        // Every enabled axis must be within Epsilon of its target; disabling stops LateUpdate, so
        // re-enable the component to move again.
        if (!m_TranslateX || (m_TranslateX && Mathf.Abs(m_TranslateTarget.x - thisTransform.localPosition.x) < Mathf.Epsilon))
        {
            if (!m_TranslateY || (m_TranslateY && Mathf.Abs(m_TranslateTarget.y - thisTransform.localPosition.y) < Mathf.Epsilon))
            {
                if (!m_TranslateZ || (m_TranslateZ && Mathf.Abs(m_TranslateTarget.z - thisTransform.localPosition.z) < Mathf.Epsilon))
                {
                    if (!m_SmoothRotate || (m_SmoothRotate && !didRotate))
                    {
                        enabled = false;
                    }
                }
            }
        }
    }
}
