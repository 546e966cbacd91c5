using UnityEngine;

/// <summary>
/// Camera rig (the main camera's parent) that follows the runner at a fixed offset and pitch. Stays
/// disabled until GameManager starts the intro; the camera's field of view eases toward targetFOV.
/// </summary>
public class RunnerCameraFollow : MonoBehaviour
{
    public Transform target;
    public Vector3 offset;
    /// <summary>
    /// Pitch of the rig in degrees.
    /// </summary>
    public float targetAngle;
    public float targetFOV = 60f;
    /// <summary>
    /// Higher values reach targetFOV sooner.
    /// </summary>
    public float fovEaseSpeed = 2f;

    private Camera m_Camera;

    void Awake()
    {
        m_Camera = GetComponentInChildren<Camera>();
    }

    void LateUpdate()
    {
        transform.position = target.position + offset;
        transform.localRotation = Quaternion.Euler(targetAngle, 0, 0);
        m_Camera.fieldOfView = Mathf.Lerp(m_Camera.fieldOfView, targetFOV, Time.deltaTime * fovEaseSpeed);
    }
}
