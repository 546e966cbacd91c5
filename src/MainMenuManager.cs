/*
 * Drives the main menu scene. Awake hides every animated element and starts the intro music. Start
 * registers the singleton, syncs the sound toggles and the highscore display, and hides the
 * projects button until the tutorial is done. Once the base class reports the scene loaded, Update
 * notifies AppStateManager and starts the intro, either at once or after the screen fade-out
 * event. DestroyScene plays an outro and asks AppStateManager to unload the scene when the last
 * slide ends.
 */
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;

public class MainMenuManager : SceneManagerBase
{
    [SerializeField]
    public ProjectDefinitionCollection projectDefinitionCollection;
    [SerializeField]
    public UnityEngine.UI.Image projectHint;
    [SerializeField]
    public ButtonStateHandler m_sfxButtonStateHandler;
    [SerializeField]
    public ButtonStateHandler m_musicButtonStateHandler;
    [SerializeField]
    public CanvasGroup canvasGroup;
    [SerializeField]
    public GameObject m_projectsButton;
    [SerializeField]
    public VerticalLayoutGroup m_menuPanel;
    [SerializeField]
    public CanvasGroup m_highscoreCanvasGroup;
    [SerializeField]
    Text m_highscoreText;
    [SerializeField]
    Button m_highscoreButton;
    /// <summary>
    /// Assigned in Start rather than Awake, so Instance stays null for any caller that runs before
    /// this scene's Start.
    /// </summary>
    static MainMenuManager _instance;
    /// <summary>
    /// Elements that grow from zero to their authored scale, one after another, in a single DOTween
    /// sequence.
    /// </summary>
    public List<RectTransform> scaleAnimationTransforms;
    /// <summary>
    /// Elements that slide horizontally in from off-screen (or back out), with a stagger that
    /// follows all scale items.
    /// </summary>
    public List<RectTransform> xAnimationTransforms;
    public float initAnimationDelay = 1.0f;
    public float animationDelay = 1.0f;
    /// <summary>
    /// Guards Update so the scene notification and the intro run only once, even though Update
    /// keeps firing.
    /// </summary>
    bool introStarted;
    public static MainMenuManager Instance
    {
        get { return _instance; }
    }
    protected override void Awake()
    {
        // Hidden before the first frame so nothing flashes at full size before StartIntroAnimation
        // resets and reveals it.
        for (int i = 0; i < scaleAnimationTransforms.Count; i++)
        {
            scaleAnimationTransforms[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < xAnimationTransforms.Count; i++)
        {
            xAnimationTransforms[i].gameObject.SetActive(false);
        }
        SoundManager.Instance.PlayBackgroundMusic("INTRO01", true);
    }
    protected override void Start()
    {
        _instance = this;
        ActivateScene();
        if (!GameManager.Instance.tutorialHasBeenCompleted)
        {
            m_projectsButton.SetActive(false);            
            // With the layout group disabled, the remaining buttons keep their current positions
            // instead of re-flowing into the gap left by the hidden projects button.
            m_menuPanel.enabled = false;
        }
    }    

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();

        if (!introStarted && isLoaded)
        {
            if (AppStateManager.Instance != null)
            {
                AppStateManager.Instance.OnSceneLoaded(m_SceneState);
            }

            introStarted = true;
            // If a fade overlay is still showing, the intro waits for the fade-out event; the
            // listener unsubscribes itself so a later fade cannot restart the intro.
            if (ScreenFadeManager.Instance != null && ScreenFadeManager.Instance.isVisible)
            {
                ScreenFadeManager.onScreenFadeEventComplete += ScreenFadeListener;
            }
            else
            {
                StartIntroAnimation();
            }
        }
    }


    protected override void ScreenFadeListener(ScreenFadeManager.ScreenFadeEvent evt)
    {
        if (evt == ScreenFadeManager.ScreenFadeEvent.onFadeOut)
        {
            ScreenFadeManager.onScreenFadeEventComplete -= ScreenFadeListener;
            StartIntroAnimation();
        }
    }
    private void StartIntroAnimation()
    {
        Sequence animSequnence = DOTween.Sequence();

        for (int i = 0; i < scaleAnimationTransforms.Count; i++)
        {
            // The authored scale is captured first because the element is then zeroed and tweened
            // back up to it; a punch follows, and Append chains each item after the previous one.
            Vector3 finalScale = scaleAnimationTransforms[i].localScale;
            scaleAnimationTransforms[i].localScale = Vector3.zero;
            scaleAnimationTransforms[i].gameObject.SetActive(true);
            animSequnence.Append(scaleAnimationTransforms[i].DOScale(finalScale, .25f).SetDelay(i * animationDelay).SetEase(Ease.OutQuad));
            animSequnence.Append(scaleAnimationTransforms[i].DOPunchScale(Vector3.one * 0.5f, .25f, 10, 0.7f));
        }

        float origPos;
        for (int i = 0; i < xAnimationTransforms.Count; i++)
        {
            origPos = xAnimationTransforms[i].anchoredPosition.x;
            //Adjust initial position : left , right or center
            if (xAnimationTransforms[i].anchorMin.x == 0)
            {
                // For a left-anchored item, x mirrors and shifts by the width. Example: x = 50,
                // width 200 gives a start of -250, fully left of the edge. A right-anchored item
                // with x = -50 starts at 250.
                xAnimationTransforms[i].anchoredPosition = new Vector2(xAnimationTransforms[i].anchoredPosition.x * -1 - xAnimationTransforms[i].rect.width, xAnimationTransforms[i].anchoredPosition.y);
            }
            else if (xAnimationTransforms[i].anchorMin.x == 1)
            {
                xAnimationTransforms[i].anchoredPosition = new Vector2(xAnimationTransforms[i].anchoredPosition.x * -1 + xAnimationTransforms[i].rect.width, xAnimationTransforms[i].anchoredPosition.y);
            }
            // Centred items start where they are.
            xAnimationTransforms[i].gameObject.SetActive(true);
            // Slides run outside the sequence. Their delay is (i + scale count) * animationDelay,
            // so with 3 scale items and a delay of 1 they start at 3 s, 4 s, and so on. The last
            // item has the largest delay and the same 0.5 s duration, so only its completion
            // re-enables input.
            if (i < xAnimationTransforms.Count - 1)
                xAnimationTransforms[i].DOAnchorPos(new Vector2(origPos, xAnimationTransforms[i].anchoredPosition.y), 0.5f, true).SetDelay((i + scaleAnimationTransforms.Count) * animationDelay);
            else
                xAnimationTransforms[i].DOAnchorPos(new Vector2(origPos, xAnimationTransforms[i].anchoredPosition.y), 0.5f, true).SetDelay((i + scaleAnimationTransforms.Count) * animationDelay).OnComplete(IntroAnimationFinished);
        }
    }

    void IntroAnimationFinished()
    {
        canvasGroup.interactable = true;
    }

    protected override void ActivateScene()
    {
        if (projectDefinitionCollection != null)
        {
            // The project hint is hidden only when a collection is assigned and reports no
            // available project.
            if (!projectDefinitionCollection.IsProjectAvailable)
            {
                projectHint.enabled = false;
            }
        }

        m_musicButtonStateHandler.IsEnabled = SoundManager.Instance.IsMusicEnabled;
        m_sfxButtonStateHandler.IsEnabled = SoundManager.Instance.IsSfxEnabled;

        // A stored score of zero or less hides the block through alpha 0, so it still occupies its
        // layout space.
        if(Preferences.GetLocalHighScore() > 0)
        {
            m_highscoreText.text = NumberFormatter.Format(NumberFormatter.FormatType.N0, Preferences.GetLocalHighScore());
        }
        else
        {
            m_highscoreCanvasGroup.alpha = 0;
        }

        m_highscoreButton.enabled = HighscoreManager.Instance.OnlineFeaturesEnabled;
    }

    public override void DestroyScene(List<AppState> appStates)
    {
        // Nothing is animated, and no unload is requested, unless this scene's own state is among
        // those being removed.
        if (appStates.Contains(m_SceneState)) //outro animations must complete before unloading scene
        {
            Sequence animSequnence = DOTween.Sequence();

            for (int i = 0; i < scaleAnimationTransforms.Count; i++)
            {
                Vector3 finalScale = Vector3.zero;
                // Reverse of the intro: each item punches first, then shrinks to zero.
                animSequnence.Append(scaleAnimationTransforms[i].DOPunchScale(Vector3.one * 0.5f,.25f,10,0.7f));
                animSequnence.Append(scaleAnimationTransforms[i].DOScale(finalScale, .25f).SetDelay(i * animationDelay).SetEase(Ease.OutQuad));
            }

            float finalPos;
            for (int i = 0; i < xAnimationTransforms.Count; i++)
            {
                finalPos = xAnimationTransforms[i].anchoredPosition.x;
                //Adjust final position : left , right or center
                if (xAnimationTransforms[i].anchorMin.x == 0)
                {
                    // Same off-screen formula as the intro, applied to the current position, so an
                    // item returns to where it slid in from.
                    finalPos = xAnimationTransforms[i].anchoredPosition.x * -1 - xAnimationTransforms[i].rect.width;
                }
                else if (xAnimationTransforms[i].anchorMin.x == 1)
                {
                    finalPos = xAnimationTransforms[i].anchoredPosition.x * -1 + xAnimationTransforms[i].rect.width;
                }
                // Has to be done on the last object only to be reliable
                if (i == xAnimationTransforms.Count - 1)
                    xAnimationTransforms[i].DOAnchorPos(new Vector2(finalPos, xAnimationTransforms[i].anchoredPosition.y), 0.5f, true).SetDelay((i + scaleAnimationTransforms.Count) * animationDelay).OnComplete(OnMoveComplete);
                else
                    xAnimationTransforms[i].DOAnchorPos(new Vector2(finalPos, xAnimationTransforms[i].anchoredPosition.y), 0.5f, true).SetDelay((i + scaleAnimationTransforms.Count) * animationDelay);
            }
        }
    }

    /// <summary>
    /// Called once, from the last slide, which also has the longest delay, so every outro tween is
    /// done before the unload request.
    /// </summary>
    void OnMoveComplete()
    {
        AppStateManager.Instance.TryUnloadScene(m_SceneState);
    }

    /// <summary>
    /// Left empty on purpose; this scene reports itself through OnSceneLoaded in Update instead.
    /// </summary>
    protected override void NotifyAppStateManager()
    {
    }

    public void SetHighscore(int score)
    {
        if (score > 0)
        {
            // The argument only decides whether to reveal the block; the text is read from the
            // stored local high score. Alpha 1 undoes the hiding done in ActivateScene.
            m_highscoreText.text = NumberFormatter.Format(NumberFormatter.FormatType.N0, Preferences.GetLocalHighScore());
            m_highscoreCanvasGroup.alpha = 1f;
        }
    }

    public void OnDebugButtonClicked()
    {
        SoundManager.Instance.PlaySound("Menu/navigation");
        AppStateManager.Instance.SetNewState(AppState.DebugOptions);
    }

    public void OnMusicClicked(ButtonStateHandler handler)
    {
        // The punch parameters are inherited members; the same feedback is used by the sfx and
        // highscore handlers.
        handler.transform.DOPunchScale(force, duration, vibrato, elasticity);
        SoundManager.Instance.PlaySound("Menu/navigation");
        SoundManager.Instance.ToggleBackgroundMute();
        // Called after the mute toggle so the handler can update its visual state to match the new
        // setting.
        handler.OnClick();
    }

    public void OnSfxClicked(ButtonStateHandler handler)
    {
        handler.transform.DOPunchScale(force, duration, vibrato, elasticity);
        SoundManager.Instance.PlaySound("Menu/navigation");
        SoundManager.Instance.ToggleSfxMute();
        handler.OnClick();
    }

    public void OnHighScoreClicked(RectTransform t)
    {
        t.DOPunchScale(force, duration, vibrato, elasticity);
        SoundManager.Instance.PlaySound("Menu/navigation");
        AppStateManager.Instance.SetNewState(AppState.Highscore);
    }
}
