/*
 * Opens every door in the doors array when a Player-layer collider enters this trigger, and closes
 * them all when it leaves. A request that arrives while a door is still moving is held by Door and
 * carried out when the move ends.
 */
using UnityEngine;

public class DoorProximityScanner : MonoBehaviour {


    public Door[] doors;

	void Start () {
	
	}
	
	void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            for (int i = 0; i < doors.Length; i++)
            {
                doors[i].Open();
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            for (int i = 0; i < doors.Length; i++)
            {
                doors[i].Close();
            }
        }
    }
}
