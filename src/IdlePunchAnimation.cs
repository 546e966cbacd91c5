/*
 * Periodically punches this transform's rotation and scale with DOTween, driven by a timer that
 * Update adds to each frame. When useDifferentInitialInterval is set, the first punch after each
 * enable waits initialInterval seconds and later ones wait interval, for example 5 s and then
 * every 10 s; otherwise every punch waits interval.
 */
using UnityEngine;
using DG.Tweening;

public class IdlePunchAnimation : MonoBehaviour {

    public Vector3 rotationPunchForce;
    public int rotationPunchVibrato;
    public float rotationPunchElasticity;
    public float rotationPunchDuration;

    public Vector3 scalePunchForce;
    public int scalePunchVibrato;
    public float scalePunchElasticity;
    public float scalePunchDuration;

    public float interval = 10;
    public float initialInterval = 5;

    private float timer;

    public bool useDifferentInitialInterval;
    private bool isInitialAnimation = true;

    void OnEnable()
    {
        if (useDifferentInitialInterval)
        {
            isInitialAnimation = true;
        }
        // Resetting on enable restarts the wait, so a re-enabled object does not punch at once.
        timer = 0;
    }

    void Update ()
    {
    	timer += Time.deltaTime;

        if (!useDifferentInitialInterval)
        {
            if (timer > interval)
            {
                doPunch();
            }
        }
        else
        {
            if (isInitialAnimation)
            {
                if (timer > initialInterval)
                {
                    isInitialAnimation = false;
                    doPunch();
                }
            }
            else
            {
                if (timer > interval)
                {
                    doPunch();
                }
            }
        }
    }

    private void doPunch()
    {
        // Resetting here is what restarts the wait for the next punch; a zero force vector skips
        // that punch type.
        timer = 0;

        if (rotationPunchForce != Vector3.zero)
        {
            transform.DOPunchRotation(rotationPunchForce, rotationPunchDuration, rotationPunchVibrato, rotationPunchElasticity);
        }

        if (scalePunchForce != Vector3.zero)
        {
            transform.DOPunchScale(scalePunchForce, scalePunchDuration, scalePunchVibrato, scalePunchElasticity);
        }
    }
}
