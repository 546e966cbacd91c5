/*
 * Shows the credits screen: it fades a canvas group in, slides its title panel and back arrow into
 * place, and fades itself out before unloading its own scene. All timing runs from Update and
 * starts only once the base class reports the scene as loaded. The back button asks
 * AppStateManager for MainMenu. That queues this scene for unloading, and the queue later reaches
 * DestroyScene, which starts the fade-out. When the fade-out ends, TryUnloadScene unloads the
 * scene and removes it from the queue.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class CreditsManager : SceneManagerBase
{
    private static CreditsManager _instance;
    public static CreditsManager Instance
    {
        get
        {
            return _instance;
        }
    }
    public CanvasGroup canvasGroup;
    public RectTransform backArrow;
    public RectTransform projectsTitlePanel;

    public float fadeTime = 0.25f;
    /// <summary>
    /// Fade-in runs first; fade-out is only checked once fade-in has finished.
    /// </summary>
    private bool isFadingIn;
    private bool isFadingOut;

    public bool introAnimationsStarted = false;
    private float animationDelay = 0.15f;


    //=============================================================================
    #region UNITY FUNCTIONS

    protected override void Start()
    {
        base.Start();
        
        _instance = this;
        // Alpha starts at 0 and fades in from the first frame the scene is loaded.
        isFadingIn = true;
        canvasGroup.alpha = 0;
        
        Debug.Log("Credits Manager started!");

        ActivateScene();

        canvasGroup.interactable = true;

    }


    protected override void Update()
    {
        base.Update();

        // check to see if this was loaded after app has started.
        // This is needed if it need to do anyting after it is loaded,
        // while playing
        if (isLoaded)
        {
            if (isFadingIn)
            {
                // The lerp uses unscaled time, so the fade still runs while Time.timeScale is 0
                // during Pause. With fadeTime 0.25 at 60 fps, each frame closes about 6.7% of the
                // remaining gap. Alpha passes 0.95 after about 44 frames and then snaps to 1.
                canvasGroup.alpha = Mathf.Lerp(canvasGroup.alpha, 1.0f, Time.unscaledDeltaTime / fadeTime);
                if (canvasGroup.alpha > 0.95f)
                {
                    canvasGroup.alpha = 1.0f;
                    isFadingIn = false;
                }
            }
            else if (isFadingOut)
            {
                canvasGroup.alpha = Mathf.Lerp(canvasGroup.alpha, 0.0f, Time.unscaledDeltaTime / fadeTime);
                if (canvasGroup.alpha < 0.01f)
                {
                    canvasGroup.alpha = 0.0f;
                    isFadingOut = false;

                    // Unloading clears this scene's loaded flag in AppStateManager and removes it
                    // from the unload queue.
                    AppStateManager.Instance.TryUnloadScene(m_SceneState);
                }
            }

            // Runs on the first loaded frame only, so the slide-ins start exactly once.
            if (!introAnimationsStarted)
            {
                introAnimationsStarted = true;
                StartIntroAnimations();
            }
        }
    }

    private void StartIntroAnimations()
    {
        int seq = 0;

        float destination = 0;

        destination = projectsTitlePanel.anchoredPosition.y;
        // Moves the panel to minus its y plus its height and then tweens it back. For example, y
        // -100 and height 80 start it at 180 and animate it to -100 over 0.5 s, snapping to whole
        // units.
        projectsTitlePanel.anchoredPosition = new Vector2(projectsTitlePanel.anchoredPosition.x, projectsTitlePanel.anchoredPosition.y * -1 + projectsTitlePanel.rect.height);
        projectsTitlePanel.gameObject.SetActive(true);
        projectsTitlePanel.DOAnchorPos(new Vector2(projectsTitlePanel.anchoredPosition.x, destination), 0.5f, true).SetDelay(animationDelay * seq);
        seq++;
        
        destination = backArrow.anchoredPosition.x;
        // Mirrors the arrow past the left edge. For example, x 50 and width 60 start it at -110,
        // and it slides back to 50 after a 0.15 s delay (animationDelay times seq 1).
        backArrow.anchoredPosition = new Vector2(backArrow.anchoredPosition.x * -1 - backArrow.rect.width, backArrow.anchoredPosition.y);
        backArrow.gameObject.SetActive(true);
        backArrow.DOAnchorPos(new Vector2(destination, backArrow.anchoredPosition.y), 0.5f, true).SetDelay(animationDelay * seq);
        seq++;
    }


    #endregion


    //=============================================================================
    #region PUBLIC FUNCTIONS

    protected override void ActivateScene()
    {

    }

    public void BackButtonClicked()
    {
        NotifyAppStateManager();
    }


    /// <summary>
    /// Reacts only when the list of queued scenes contains this scene's state.
    /// </summary>
    public override void DestroyScene(List<AppState> appStates)
    {
        if (appStates.Contains(m_SceneState))
        {
            isFadingOut = true;
        }
    }


    protected override void NotifyAppStateManager()
    {
        AppStateManager.Instance.SetNewState(AppState.MainMenu);
    }

    #endregion
}
