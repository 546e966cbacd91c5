/*
 * Stores the object's combined bounds from SceneUtilities.GetMaxBounds on Awake, and measures
 * again on enable while the stored bounds are still near zero size.
 */
using UnityEngine;

public class BoundsMeasure : MonoBehaviour
{
    public Bounds bounds = new Bounds();

    void Awake()
    {
        bounds = SceneUtilities.GetMaxBounds(gameObject);
    }

    void OnEnable()
    {
        if (bounds.extents.magnitude < Mathf.Epsilon)
        {
            bounds = SceneUtilities.GetMaxBounds(gameObject);
        }
    }
}
