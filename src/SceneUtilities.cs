/*
 * Computes world bounds that enclose every renderer under a GameObject, starting from a zero-size
 * box at the object's position.
 */
using UnityEngine;
using VacuumShaders.CurvedWorld;

public static class SceneUtilities 
{ 
	public static Bounds GetMaxBounds(GameObject go)
	{
		Bounds bounds = new Bounds(go.transform.position, Vector3.zero);
		foreach (Renderer r in go .GetComponentsInChildren<Renderer>())
		{
			Bounds localBounds = r.bounds;

			CurvedWorld_MeshBoundsCorrector correctorScript = r.GetComponent<CurvedWorld_MeshBoundsCorrector>();
			if (correctorScript != null) {
				// Divides the extents by the corrector's meshBoundsScale, keeping the center,
				// before the box is merged.
				localBounds.extents = localBounds.extents / correctorScript.meshBoundsScale;
			}

			bounds.Encapsulate(localBounds);
		}
		return bounds;
	}
}
