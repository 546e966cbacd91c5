/*
 * Reports the player entering and leaving this trigger volume to the game manager, tagged with the
 * inspector-set direction value.
 */
using UnityEngine;

public class TutorialTrigger : MonoBehaviour
{
    public enum TriggerVal
    {
        right, left, up, end
    }

    public TriggerVal triggerValue;
    int playerLayer;

    void Start()
    {
        // NameToLayer returns -1 when no layer is named Player, and then no collider matches.
        playerLayer = LayerMask.NameToLayer("Player");
    }

    void OnTriggerEnter(Collider otherCollider)
    {
        if (otherCollider.gameObject.layer == playerLayer)
        {
            GameManager.Instance.PlayerHitTutorialTrigger(triggerValue);
        }
    }

    void OnTriggerExit(Collider otherCollider)
    {
        if (otherCollider.gameObject.layer == playerLayer)
        {
            GameManager.Instance.PlayerExitTutorialTrigger(triggerValue);
        }
    }
}
