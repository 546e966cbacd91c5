/*
 * Shows the result of the last run and sends the player on to the menu or a replay. On activation
 * it reads the stats that GameManager saved and remembers the old local high score. It then counts
 * the score and coins up on screen and submits the new score. Back and Replay only record the
 * target state and start a screen fade-in. When the fade-in completes, ScreenFadeListener unloads
 * the Game scene and asks AppStateManager for the recorded state.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class GameOverManager : SceneManagerBase
{
    private static GameOverManager _instance;
    public static GameOverManager Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Written by BackToMenu or Replay, and read only after the fade-in completes.
    /// </summary>
    private AppState appState;
    public Text scoreText;
    public Text coinText;
    public GameObject m_leaveButton;
    public GameObject m_leaveButtonWithProject;
    public CanvasGroup canvasGroup;

    [Range(0.5f, 3f)][SerializeField]
    private float m_countDuration = 2f;

    [SerializeField]
    private AudioClip m_countClip;

    [SerializeField]
    private ParticleSystem[] m_highscoreParticles;

    [SerializeField]
    private AudioClip m_highscoreClip;

    /// <summary>
    /// Compared with the target score at the end of the score count to decide on the high-score
    /// effects.
    /// </summary>
    private int m_oldHighScore;
    private GameStatsVO lastRunStats;

    //=============================================================================
    #region UNITY FUNCTIONS
    protected override void Start()
    {
        base.Start();

        _instance = this;

        Debug.Log("Game Over Manager started!");

        ActivateScene();
    }


    protected override void ActivateScene()
    {
        if (SoundManager.Instance.BackgroundAudioSource != null)
        {
            // Background music is lowered to 0.56 for this screen and restored to 1 once the
            // fade-in has finished.
            SoundManager.Instance.BackgroundAudioSource.volume = 0.56f;
        }

        lastRunStats = Preferences.GetLastRunGameStats();

        //read old highscore before it gets overwritten
        m_oldHighScore = Preferences.GetLocalHighScore();

        // Score counts from the base points to the final points, with click sounds and high-score
        // effects.
        StartCoroutine(CountUp(scoreText, lastRunStats.PointsBase, lastRunStats.Points, true));
        // Coins count up from 0 to the earned amount, with no sound or particles.
        StartCoroutine(CountUp(coinText, 0, (int)lastRunStats.coins, false));

        HighscoreManager.Instance.SetNewHighScore(lastRunStats.Points);

        // When a project is available, the plain leave button is swapped for the project variant.
        if (ProjectManager.Instance.ProjectDefinitionCollection.IsProjectAvailable) {
            m_leaveButton.SetActive (false);
            m_leaveButtonWithProject.SetActive (true);
        }
        canvasGroup.interactable = true;
    }

    protected override void NotifyAppStateManager()
    {
        AppStateManager.Instance.SetNewState(appState);
    }
    #endregion


    //=============================================================================
    #region BUTTON FUNCTIONS
    public void BackToMenu(RectTransform t)
    {
        t.DOPunchScale(force, duration, vibrato, elasticity);
        SoundManager.Instance.PlaySound("Menu/navigation");

        appState = AppState.MainMenu;
        InitialiseEndGame();
    }

    public void Replay(RectTransform t)
    {
        t.DOPunchScale(force, duration, vibrato, elasticity);
        SoundManager.Instance.PlaySound("Menu/navigation");
        // Restarts the gameplay track, since entering Game from GameOver does not start it again.
        SoundManager.Instance.RestartBackgroundMusic("GAMEPLAY01");
        appState = AppState.Game;
        InitialiseEndGame();

    }

    private void InitialiseEndGame()
    {
        // Blocks further button clicks during the fade. The listener is added before the fade
        // starts so the completion event is not missed.
        canvasGroup.interactable = false;
        ScreenFadeManager.onScreenFadeEventComplete += ScreenFadeListener;
        ScreenFadeManager.Instance.StartFadeIn();
    }

    protected override void ScreenFadeListener(ScreenFadeManager.ScreenFadeEvent evt)
    {
        if (evt == ScreenFadeManager.ScreenFadeEvent.onFadeIn)
        {
            // Unsubscribes first so later fade events do not repeat the transition.
            ScreenFadeManager.onScreenFadeEventComplete -= ScreenFadeListener;

            // Unloading clears the Game scene's loaded flag. The following state change therefore
            // loads a fresh Game scene, both for Replay and for MainMenu, which also loads Game.
            AppStateManager.Instance.TryUnloadScene(AppState.Game);
            NotifyAppStateManager();

            if (SoundManager.Instance.BackgroundAudioSource != null)
            {
                SoundManager.Instance.BackgroundAudioSource.volume = 1f;
            }
        }
    }
    #endregion


    //=============================================================================
    #region COIN STAT
    protected IEnumerator CountUp(Text textView, int startValue, int targetValue, bool handleEffects)
    {
        // Shows the start value, waits 0.5 s, then interpolates linearly over m_countDuration. For
        // example, 0 to 1000 over 2 s shows 250 after 0.5 s.
        textView.text = NumberFormatter.Format(NumberFormatter.FormatType.N0, startValue);
        yield return new WaitForSeconds(0.5f);

        int value = startValue;
        float normalized_val = 0;
        float startTime = Time.time;
        float timeBetweenClicker = 0.1F;
        float nextClicker = 0.0f;

        textView.text = value.ToString();
        while(Time.time < startTime + m_countDuration)
        {
            normalized_val = (Time.time - startTime) / m_countDuration;

            value = (int)Mathf.Lerp(startValue, targetValue, normalized_val);
            textView.text = NumberFormatter.Format(NumberFormatter.FormatType.N0, value);

            // Clicks play at most every 0.1 s, with pitch rising from 1.0 to 1.5 as the count
            // progresses.
            if (handleEffects && nextClicker < Time.time)
            {
                nextClicker = Time.time + timeBetweenClicker;
                AudioSource audSrc = SoundManager.Instance.PlaySound(m_countClip);
                if(audSrc != null)
                {
                    audSrc.pitch = Mathf.Lerp(1.0f, 1.5f, normalized_val);
                }
            }

            yield return new WaitForEndOfFrame();
        }

        if (handleEffects && targetValue > m_oldHighScore)
        {
            // Every particle system plays, with one high-score sound per system.
            for(int i=0; i < m_highscoreParticles.Length; i++)
            {
                m_highscoreParticles[i].Play();
                SoundManager.Instance.PlaySound(m_highscoreClip);
            }
        }

        // The loop can end before normalized_val reaches 1, so the exact target is written last.
        textView.text = NumberFormatter.Format(NumberFormatter.FormatType.N0, targetValue);
    }
    #endregion
}
