/*
 * Keeps the obstacle's colliders in step with the balancing enableCollisions switch. Start
 * collects the active colliders found under the object once and sets them, and Update reapplies
 * the switch to that list every frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class Obstacle : SceneObject 
{
    private List<Collider> colliders = new List<Collider>();

	// Use this for initialization
	void Start () 
    {
        foreach (Collider col in this.GetComponentsInChildren<Collider>())
        {
            colliders.Add(col);
            col.enabled = SceneManager.Instance.Balancing.enableCollisions;
        }
	}
	
	// Update is called once per frame
	void Update () 
    {
	    for (int i = 0; i < colliders.Count; i++)
        {
            colliders[i].enabled = SceneManager.Instance.Balancing.enableCollisions;
        }
	}
}
