/*
 * Plays a one-shot collision effect: StartFlash starts the particle emitter and fades the flash
 * image's alpha from 0 to 1 and back over 0.25 s each, while a flag ignores new requests until the
 * fade ends.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CollisionUIManager : MonoBehaviour
{
    public ParticleSystem m_CollisionEmitter;
    public Image m_FlashImage;

    private bool flashIsActive = false;

    public void StartFlash()
    {
        if (!flashIsActive)
        {
            StartCoroutine(Internal_FlashUI());
        }
    }

    private IEnumerator Internal_FlashUI()
    {
        flashIsActive = true;

        float startTime = Time.time;
        m_CollisionEmitter.Play();

        while (Time.time < startTime + 0.25f)
        {
            m_FlashImage.color = new Color(1f, 1f, 1f, Mathf.Lerp(0f, 1f, (Time.time - startTime) / 0.25f));
            yield return new WaitForEndOfFrame();
        }

        startTime = Time.time;

        while (Time.time < startTime + 0.25f)
        {
            m_FlashImage.color = new Color(1f, 1f, 1f, Mathf.Lerp(1f, 0f, (Time.time - startTime) / 0.25f));
            yield return new WaitForEndOfFrame();
        }
        // Sets alpha to exactly 0, because the last loop frame can stop just short of it.
        m_FlashImage.color = new Color(1f, 1f, 1f, 0f);
        flashIsActive = false;
    }
}
