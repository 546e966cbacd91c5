/*
 * Runs the pause screen. Start saves the current run's stats and shows its points and coins, hides
 * the game UI, matches the sound buttons to the sound settings, and moves the grid and stats out
 * of view. Update waits for the scene to load, then plays the intro once, and input is enabled
 * when it ends. Resume plays the exit tweens and then a sprite countdown. The countdown switches
 * back to the game, unloads this scene and restores time and music volume. Finish Run fades the
 * screen and switches to the main menu.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class PauseUiManager : SceneManagerBase
{
  

    /// <summary>
    /// Seconds that each countdown sprite takes to grow from 0.1 to full scale.
    /// </summary>
    [SerializeField] private float m_countdownStepDuration;
    public Canvas m_pauseCanvas;
    public Text m_PointValueText;
    public Text m_CoinValueText;
    public GameObject m_pausePanel;
    public Transform m_pauseContainer;
    public GameObject m_statsContainer;
    public GameObject m_gridContainer;
    public RectTransform m_countDownContainerRect;
    public Image m_countdownImage;
    public ButtonStateHandler  m_sfxButtonStateHandler;
    public ButtonStateHandler  m_musicButtonStateHandler;

    /// <summary>
    /// Shown from the last index down to index 0, so index 0 is the final sprite before play
    /// resumes.
    /// </summary>
    public Sprite[] m_countdownSprites;
    public CanvasGroup canvasGroup;

    /// <summary>
    /// Set once so the intro tweens are started only on the first loaded frame.
    /// </summary>
    bool introAnimStarted;

    RectTransform statsContainerRect;
    /// <summary>
    /// Resting grid Y scale and stats anchored Y, saved in Start so the intro tweens can return to
    /// them.
    /// </summary>
    float gridYScaleVal;
    float statsAnchorYVal;


    protected override void Start()
    {
        base.Start();

        if (SoundManager.Instance.BackgroundAudioSource != null)
        {
            // Music is turned down while paused and set back to full volume when the countdown
            // ends.
            SoundManager.Instance.BackgroundAudioSource.volume = 0.56f;
        }

        statsContainerRect = m_statsContainer.transform as RectTransform;
        // Stats are stored first and then read back, so the texts show the stored last-run values.
        Preferences.SetLastRunGameStatsVO(GameManager.Instance.gameStatsVO);
        Debug.Log("Enabled PauseUiManager");
        GameStatsVO gameStats = Preferences.GetLastRunGameStats();
        
        m_PointValueText.text = NumberFormatter.Format(NumberFormatter.FormatType.N0, gameStats.Points);
        m_CoinValueText.text = NumberFormatter.Format(NumberFormatter.FormatType.N0, gameStats.coins);
        
        GameManager.Instance.HideGameUI();

        m_musicButtonStateHandler.IsEnabled = SoundManager.Instance.IsMusicEnabled;
        m_sfxButtonStateHandler.IsEnabled = SoundManager.Instance.IsSfxEnabled;

        gridYScaleVal = m_gridContainer.transform.localScale.y;
        // The grid collapses to zero height so the intro can grow it back.
        m_gridContainer.transform.localScale = new Vector3(m_gridContainer.transform.localScale.x, 0, m_gridContainer.transform.localScale.z);
        statsAnchorYVal = statsContainerRect.anchoredPosition.y;
        // Mirrors the stats panel across the anchor. For example, a resting Y of 200 becomes -200,
        // and ActivateScene tweens it back to 200.
        statsContainerRect.anchoredPosition = new Vector2(statsContainerRect.anchoredPosition.x, -statsContainerRect.anchoredPosition.y);

        m_countDownContainerRect.gameObject.SetActive(false);

       
    }

    protected override void Update()
    {
        base.Update();

        if (!introAnimStarted)
        {
            // The intro waits until the base class reports the scene as loaded.
            if (isLoaded)
            {
                introAnimStarted = true;
                this.ActivateScene();
            }
        }
        
    }

    protected override void ActivateScene()
    {
        // Grows the grid back to the Y scale saved in Start. The stats tween waits 0.15 seconds
        // and only its completion enables input. The tweens run on unscaled time, as time is
        // stopped while paused.
        m_gridContainer.transform.DOScale(new Vector3(m_gridContainer.transform.localScale.x, gridYScaleVal, m_gridContainer.transform.localScale.z), 0.4f).SetEase(Ease.OutBounce).SetUpdate(true);
        statsContainerRect.DOAnchorPosY(statsAnchorYVal, 0.25f).SetEase(Ease.OutBounce).SetDelay(0.15f).SetUpdate(true).OnComplete(OnIntroAnimComplete);
        
    }

    protected void OnIntroAnimComplete()
    {
        canvasGroup.interactable = true;
    }

    public void OnResumeClicked(RectTransform t)
    {
        t.DOPunchScale(force, duration, vibrato, elasticity).SetUpdate(true);
        SoundManager.Instance.PlaySound("Menu/navigation");
        // Input stays off from this point, so further taps are ignored while the exit tweens and
        // countdown run.
        canvasGroup.interactable = false;

        m_gridContainer.transform.DOScale(new Vector3(m_gridContainer.transform.localScale.x, 0, m_gridContainer.transform.localScale.z), 0.4f).SetEase(Ease.InBounce).SetUpdate(true);
        // Negates the current Y, which after the intro is the saved resting Y. The countdown
        // starts only when this tween completes.
        statsContainerRect.DOAnchorPosY(-statsContainerRect.anchoredPosition.y, 0.4f).SetEase(Ease.InBounce).SetUpdate(true).OnComplete(StartCountdown);
       
    }

    private void StartCountdown()
    {
        m_pauseContainer.gameObject.SetActive(false);
        m_countDownContainerRect.gameObject.SetActive(true);
        // Starts at the last sprite index. With three sprites the steps show indexes 2, 1 and 0.
        StartCoroutine(Internal_DownScale(m_countDownContainerRect, m_countdownStepDuration, m_countdownSprites.Length - 1));
    }

    public void OnMuteBackgroundClicked(ButtonStateHandler stateHandler)
    {
        stateHandler.transform.DOPunchScale(force, duration, vibrato, elasticity).SetUpdate(true);

        SoundManager.Instance.PlaySound("Menu/navigation");
        SoundManager.Instance.ToggleBackgroundMute();
        stateHandler.OnClick();

    }

    public void OnMuteSfxClicked(ButtonStateHandler stateHandler)
    {
        stateHandler.transform.DOPunchScale(force, duration, vibrato, elasticity).SetUpdate(true);

        SoundManager.Instance.PlaySound("Menu/navigation");
        SoundManager.Instance.ToggleSfxMute();
        stateHandler.OnClick();
    }

    public void OnFinishRunClicked(RectTransform t)
    {
        t.DOPunchScale(force, duration, vibrato, elasticity).SetUpdate(true);
        SoundManager.Instance.PlaySound("Menu/navigation");
        InitialiseEndGame();
       
    }

    IEnumerator Internal_DownScale(RectTransform transform, float duration, int value)
    {
        // Picks the sprite for this step before the image starts growing.
        m_countdownImage.sprite = m_countdownSprites[value];

        float fadeStarted = Time.unscaledTime;
        float targetScale = 1;
        while (Time.unscaledTime < fadeStarted + duration)
        {
            targetScale = 1;
            // The scale rises linearly over unscaled time. With a duration of 1, it is 0.55 after
            // 0.5 seconds.
            float scale = Mathf.Lerp(0.1f, targetScale, (Time.unscaledTime - fadeStarted) / duration);
            transform.localScale = new Vector2(scale, scale);

            yield return null;
        }
        canvasGroup.interactable = true;
        targetScale = 1;
        // Ends the step exactly at full scale, since the last frame may stop short of it.
        transform.localScale = new Vector2(targetScale, targetScale);

        if (value > 0)
        {
            // The image shrinks back before the next step, which runs as a new coroutine with the
            // index one lower.
            transform.localScale = new Vector2(0.1f, 0.1f);
            StartCoroutine(Internal_DownScale(transform, duration, value - 1));
        }
        else
        {

            m_countDownContainerRect.transform.gameObject.SetActive(false);
            // The state changes before this scene is unloaded, using the scene state held by the
            // base class.
            AppStateManager.Instance.SetNewState(AppState.Game);
            AppStateManager.Instance.TryUnloadScene(m_SceneState);


            // While the game waits for trigger input, the time scale is left as it is.
            if (!GameManager.Instance.waitForTriggerInput)
            {
                Time.timeScale = 1;
            }
            
            if (SoundManager.Instance.BackgroundAudioSource != null)
            {
                SoundManager.Instance.BackgroundAudioSource.volume = 1f;
            }
        }

    }

    /// <summary>
    /// The listener is added before the fade starts so it receives onFadeIn.
    /// </summary>
    private void InitialiseEndGame()
    {
        ScreenFadeManager.onScreenFadeEventComplete += this.ScreenFadeListener;
        ScreenFadeManager.Instance.StartFadeIn();
    }

    protected override void ScreenFadeListener(ScreenFadeManager.ScreenFadeEvent evt)
    {
        if (evt == ScreenFadeManager.ScreenFadeEvent.onFadeIn)
        {
            // Unsubscribes on fade-in, so only that event triggers the main-menu state, and only
            // once.
            ScreenFadeManager.onScreenFadeEventComplete -= this.ScreenFadeListener;
            AppStateManager.Instance.SetNewState(AppState.MainMenu);
        }
    }
}
