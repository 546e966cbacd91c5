/*
 * Fades a full-screen CanvasGroup between transparent and opaque with DOTween, then raises a
 * static event saying which fade finished. Awake stores the single instance and forces alpha to 0.
 * The isTweening flag gates both directions, so a fade requested while another is running is
 * dropped, not queued. Each completion callback clears the flag and sets isVisible before
 * notifying listeners, so handlers already see the final state.
 */
using UnityEngine;
using DG.Tweening;

public class ScreenFadeManager : SceneManagerBase
{
    #region EVENTS
    public enum ScreenFadeEvent
    {
        onFadeIn,
        onFadeOut
    }

    public delegate void OnScreenFadeEventComplete(ScreenFadeEvent evt);
    /// <summary>
    /// Static, so listeners can subscribe without holding the instance.
    /// </summary>
    public static event OnScreenFadeEventComplete onScreenFadeEventComplete;
    #endregion

    #region INSTANCE
    private static ScreenFadeManager _instance;
    public static ScreenFadeManager Instance { get { return _instance; } }
    #endregion

    public CanvasGroup canvasGroup;
    public bool isVisible;
    public bool isTweening;
    public float fadeTime = 0.25f;

    protected override void Awake()
    {
        _instance = this;

        // Reads the alpha as set in the scene before it is cleared below, so isVisible can be true
        // while the screen is transparent.
        if(canvasGroup.alpha != 0f)
        {
            isVisible = true;
        }
        else
        {
            isVisible = false;
        }

        canvasGroup.alpha = 0f;
    }

    protected override void Start()
    {
    }

    public void StartFadeOut()
    {
        if (!isTweening)
        {
            isTweening = true;
            // A call made during a fade in is ignored, and neither the event nor isVisible changes
            // for it.
            canvasGroup.DOFade(0f, fadeTime).SetUpdate(true).OnComplete(FadeOutComplete);
        }
    }

    void FadeOutComplete()
    {
        isTweening = false;
        isVisible = false;

        // The delegate is null when nobody has subscribed.
        if(onScreenFadeEventComplete != null)
        {
            onScreenFadeEventComplete(ScreenFadeEvent.onFadeOut);
        }
    }

    public void StartFadeIn()
    {
        if(!isTweening)
        {
            isTweening = true;
            // Unscaled time, so the fade also runs from the pause screen, where time is stopped.
            canvasGroup.DOFade(1f, fadeTime).SetUpdate(true).OnComplete(FadeInComplete);
        }
    }

    void FadeInComplete()
    {
        isTweening = false;
        isVisible = true;

        if (onScreenFadeEventComplete != null)
        {
            onScreenFadeEventComplete(ScreenFadeEvent.onFadeIn);
        }
    }
}
