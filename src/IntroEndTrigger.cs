/*
 * Reports the end of the intro animation to GameManager when a collider on the Player layer enters
 * this trigger, using the layer index cached in Start.
 */
using UnityEngine;

public class IntroEndTrigger : MonoBehaviour 
{
    int playerLayer;
    
	void Start () {
        playerLayer = LayerMask.NameToLayer("Player");
	}
    
    void OnTriggerEnter(Collider otherCollider)
    {
        if(otherCollider.gameObject.layer == playerLayer)
        {
            GameManager.Instance.IntroAnimationFinished();
        }
        
    }
}
