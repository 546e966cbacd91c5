/*
 * Runs one play session in the Game scene: the intro, an optional tutorial, the running phase and
 * the hand-off to GameOver. On entering Game, StartGame begins the intro, which moves gameState
 * from none to intro. IntroAnimationFinished then moves it to tutorial or running, depending on
 * the stored tutorial flag. During the tutorial, trigger zones call PlayerHitTutorialTrigger to
 * show a swipe hint, and Update eases the time scale toward a near stop. A matching swipe in
 * SwipeInput makes the character act and resumes time. EndGame stores the run statistics in
 * Preferences and switches to GameOver, whose screen reads them back.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class GameManager : SceneManagerBase
{
    public enum GameState
    {
        none = 0,
        intro = 1,
        tutorial = 2,
        running = 3,
        finished = 4
    }

    /// <summary>
    /// Gates StartGame (only from none), level-time counting (only while running), the tutorial
    /// time easing and OnApplicationPause.
    /// </summary>
    public GameState gameState;

    private static GameManager _instance;
    public static GameManager Instance
    {
        get
        {
            return _instance;
        }
    }

    [SerializeField]
    private float _levelTime = 0;
    public float LevelTime
    {
        get
        {
            return _levelTime;
        }
    }

    [SerializeField]
    private HudManager m_hudManager;

    public CollisionUIManager m_CollisionUIReference;

    public GameStatsVO gameStatsVO = new GameStatsVO();

    public GameObject m_NorrinoEntranceReference;

    /// <summary>
    /// Lets Update report the loaded scene to AppStateManager only once.
    /// </summary>
    private bool notifiedSceneLoaded = false;

    /// <summary>
    /// Set when the player enters a left, right or up trigger, and cleared only by the matching
    /// swipe in SwipeInput.
    /// </summary>
    public bool waitForTriggerInput;

    /// <summary>
    /// Holds the last trigger value entered or exited; SwipeInput compares swipes against it.
    /// </summary>
    public TutorialTrigger.TriggerVal triggerInput;

    public TutorialReferences tutorialReferences;

    public bool tutorialHasBeenCompleted;
    //=============================================================================
    #region UNITY FUNCTIONS

    protected override void Awake()
    {
        _instance = this;
        gameState = GameState.none;
        // Caches the stored tutorial flag and asks the shared SceneManager to display the tutorial
        // only when it has not been completed.
        tutorialHasBeenCompleted = Preferences.GetHasTutorialBeenCompleted();
        SceneManager.Instance.displayTutorial = !tutorialHasBeenCompleted;
    }

    void OnEnable()
    {
        AppStateManager.onAppStateChangeEvent += AppStateChanged;
        // StartTutorialSequence subscribes SwipeInput again only after taking this one off, so it
        // is held once and OnDisable releases it.
        InputController.onSwipeEvent += SwipeInput;
        AppStateManager.onSceneDestroyEvent += DestroyScene;
    }

    void OnDisable()
    {
        AppStateManager.onAppStateChangeEvent -= AppStateChanged;
        InputController.onSwipeEvent -= SwipeInput;
        AppStateManager.onSceneDestroyEvent -= DestroyScene;
    }

    private void AppStateChanged(AppState state)
    {
        // Entering Game resets the HUD and starts the run; GameOver needs nothing here.
        if (state == AppState.Game)
        {
            m_hudManager.RestartGame();
            StartGame();

            //hier work mit deinen aktiven Projekten
            List<string> active = ProjectManager.Instance.GetActiveProjects();
            foreach(string s in active)
            {
                Debug.Log("active: " + s);
            }
        }
        else if(state == AppState.GameOver)
        {
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            // When the app is backgrounded during intro, tutorial or running, this requests Pause.
            // The null argument skips the button punch animation.
            if (gameState == GameState.intro || gameState == GameState.tutorial || gameState == GameState.running)
            {
                PauseGame(null);
            }
        }
    }

    protected override void Start()
    {
        Debug.Log("Game Manager started!");
        ActivateScene();
    }

	protected override void Update () 
    {
        base.Update();

        // Waiting to fade out the loading screen
        if(AppStateManager.Instance != null && !notifiedSceneLoaded && isLoaded)
        {
            notifiedSceneLoaded = true;
            AppStateManager.Instance.OnSceneLoaded(m_SceneState);
            if(ScreenFadeManager.Instance != null)
            {
                if (ScreenFadeManager.Instance.isVisible)
                {
                    ScreenFadeManager.Instance.StartFadeOut();
                }
            }
        }

        if(gameState == GameState.running)
        {
            _levelTime += Time.deltaTime;
        }

        if (waitForTriggerInput)
        {
            if (Time.timeScale > 0.01f)
            {
                // Lerp factor is scaled deltaTime times 40. At 60 fps with timeScale 1, the first
                // step is 1 to 0.33. Later steps shrink because deltaTime shrinks with the time
                // scale. Below 0.01 the scale is pinned at 1e-07 rather than 0.
                Time.timeScale = Mathf.Lerp(Time.timeScale, 0.0f, Time.deltaTime * 40);
            }
            else
            {
                Time.timeScale = 1e-07f;
            }
        }
        else if (gameState == GameState.tutorial)
        {
            // After a correct swipe sets timeScale to 0.2, this eases it back toward 1. At 60 fps
            // the first step goes from 0.2 to about 0.31.
            Time.timeScale = Mathf.Lerp(Time.timeScale, 1.0f, Time.deltaTime * 40);
        }
    }

    protected override void ActivateScene()
    {
        // Starts the run only if Game is already the current app state when the scene activates,
        // then resets the player and camera.
        if(AppStateManager.Instance.currentState == AppState.Game)
        {
            StartGame();
            AdjustPlayerAndCameraAfterRestart();
        }  
    }

    //Restart kills all animation states
    private void AdjustPlayerAndCameraAfterRestart()
    {
        // Keeps only the character's local height and moves it to x 0, z -16. For example, (3,
        // 1.2, 40) becomes (0, 1.2, -16).
        SceneManager.Instance.playableCharacter.transform.localPosition = new Vector3(0, 0, -16) + Vector3.Scale(SceneManager.Instance.playableCharacter.transform.localPosition, Vector3.up);
        // The camera is placed at its follow offset from the new player position and given its
        // target angle and field of view. The animator then cuts instantly to Grounded.
        SceneManager.Instance.playableCharacter.CameraFollow.transform.position = SceneManager.Instance.playableCharacter.transform.position + SceneManager.Instance.playableCharacter.CameraFollow.offset;
        SceneManager.Instance.playableCharacter.CameraFollow.transform.localRotation = Quaternion.Euler(new Vector3(SceneManager.Instance.playableCharacter.CameraFollow.targetAngle, 0, 0));
        Camera.main.fieldOfView = SceneManager.Instance.playableCharacter.CameraFollow.targetFOV;
        SceneManager.Instance.playableCharacter.GetComponent<Animator>().CrossFade("Grounded", 0);
    }

    #endregion


    //=============================================================================
    #region PUBLIC FUNCTIONS

    public void EndGame()
    {
        // The HUD is hidden before the stats are saved and the state changes.
        HideGameUI();
        NotifyAppStateManager();
    }

    public override void DestroyScene(List<AppState> appStates)
    {
		base.DestroyScene (appStates);
    }

    protected override void NotifyAppStateManager()
    {
        // The stats must be saved before the state changes, because GameOverManager reads the last
        // run's stats from Preferences when its scene activates.
        Preferences.SetLastRunGameStatsVO(gameStatsVO);
        Preferences.AddTotalResources(gameStatsVO);
        AppStateManager.Instance.SetNewState(AppState.GameOver);
    }

    public void StartGame()
    {
        // Need to be called from other script
        if(gameState == GameState.none)
        {
            StartIntroAnimation();
            // Reports the Game scene as loaded, which unloads any Pause or GameOver scene still
            // open.
            AppStateManager.Instance.OnSceneLoaded(AppState.Game);
        }
    }

    private void StartIntroAnimation()
    {
        Debug.Log("START INTRO");

        // Animation is going to be controlled via code or via animator
        // Animation should at the end call the IntroAnimationFinished() method
        gameState = GameState.intro;
        Camera.main.transform.parent.GetComponent<RunnerCameraFollow>().enabled = true;
        // Project bonuses are cast to int, so fractional bonus values are truncated.
        SceneManager.Instance.playableCharacter.addStumbleBonus((int) ProjectManager.Instance.GetEffectBonus(ProjectDefinition.BonusEffect.Stumble));
        SceneManager.Instance.playableCharacter.addStockBonus((int) ProjectManager.Instance.GetEffectBonus(ProjectDefinition.BonusEffect.Stock));

    }

    public void IntroAnimationFinished()
    {
        // Reads the stored flag rather than the cached field to choose the tutorial or the running
        // phase.
        if(Preferences.GetHasTutorialBeenCompleted())
        {
            StartRunningSequence();
        }
        else
        {
            StartTutorialSequence();
        }
    }

    private void StartTutorialSequence()
    {
        gameState = GameState.tutorial;
        InputController.onSwipeEvent -= SwipeInput;
        InputController.onSwipeEvent += SwipeInput;
    }

    /// <summary>
    /// Persists completion before running starts. Removing SwipeInput here also drops the
    /// subscription made in OnEnable, so swipes no longer reach this class until it is enabled
    /// again.
    /// </summary>
    public void TutorialSequenceFinished()
    {
        Preferences.SetHasTutorialBeenCompleted();
        tutorialHasBeenCompleted = true;
        StartRunningSequence();
        InputController.onSwipeEvent -= SwipeInput;
    }

    private void StartRunningSequence()
    {
        gameState = GameState.running;
        // Running is also when level time starts counting in Update.
        m_hudManager.startFade();
    }

    public void HideNorrinoEntrance()
    {
        m_NorrinoEntranceReference.SetActive(false);
    }

    public void PlayerHitTutorialTrigger(TutorialTrigger.TriggerVal val)
    {
        triggerInput = val;
        // A direction trigger shows its hint and makes Update slow time until the matching swipe.
        // The end trigger finishes the tutorial, and any other value is only stored.
        if (val == TutorialTrigger.TriggerVal.left || val == TutorialTrigger.TriggerVal.right || val == TutorialTrigger.TriggerVal.up)
        {
            waitForTriggerInput = true;
            if (val == TutorialTrigger.TriggerVal.left)
            {
                tutorialReferences.swipeLeft.gameObject.SetActive(true);
            }
            else if (val == TutorialTrigger.TriggerVal.right)
            {
                tutorialReferences.swipeRight.gameObject.SetActive(true);
            }
            else if (val == TutorialTrigger.TriggerVal.up)
            {
                tutorialReferences.swipeUp.gameObject.SetActive(true);
            }
        }
        else if(val == TutorialTrigger.TriggerVal.end)
        {
            TutorialSequenceFinished();
        }
    }

    /// <summary>
    /// Exiting hides the hint but leaves waitForTriggerInput unchanged, so only a matching swipe
    /// clears it.
    /// </summary>
    public void PlayerExitTutorialTrigger(TutorialTrigger.TriggerVal val)
    {
        triggerInput = val;
        if (val == TutorialTrigger.TriggerVal.left || val == TutorialTrigger.TriggerVal.right || val == TutorialTrigger.TriggerVal.up)
        {
            if (val == TutorialTrigger.TriggerVal.left)
            {
                tutorialReferences.swipeLeft.gameObject.SetActive(false);
            }
            else if (val == TutorialTrigger.TriggerVal.right)
            {
                tutorialReferences.swipeRight.gameObject.SetActive(false);
            }
            else if (val == TutorialTrigger.TriggerVal.up)
            {
                tutorialReferences.swipeUp.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Acts only while waiting for trigger input, and swipes that do not match the current trigger
    /// are ignored.
    /// </summary>
    private void SwipeInput(InputController.SwipeDirection direction)
    {
        if (waitForTriggerInput)
        {
            if(direction == InputController.SwipeDirection.up && triggerInput == TutorialTrigger.TriggerVal.up)
            {
                SceneManager.Instance.playableCharacter.doJump = true;
                waitForTriggerInput = false;
                Time.timeScale = 0.2f;

            }
            else if(direction == InputController.SwipeDirection.left && triggerInput == TutorialTrigger.TriggerVal.left || direction == InputController.SwipeDirection.right && triggerInput == TutorialTrigger.TriggerVal.right)
            {
                SceneManager.Instance.playableCharacter.doLaneChange = true;
                if (direction == InputController.SwipeDirection.left)
                {
                    SceneManager.Instance.playableCharacter.doMoveLeft = true;
                }
                else if (direction == InputController.SwipeDirection.right)
                {
                    SceneManager.Instance.playableCharacter.doMoveRight = true;
                }
                waitForTriggerInput = false;
                // A time scale of 0.2 lets the lane change play slowed, and the tutorial branch in
                // Update then eases it back to 1.
                Time.timeScale = 0.2f;
            }
        }
    }

    //=============================================================================
    #region MENU

    /// <summary>
    /// This is temproray solution for UI click
    /// </summary>
    public void PauseGame(RectTransform t)
    {
        // t is null when called from OnApplicationPause, which skips the punch effect.
        if (t != null)
        {
            t.DOPunchScale(force, duration, vibrato, elasticity);
        }
        SoundManager.Instance.PlaySound("Menu/navigation");
        // Entering Pause makes AppStateManager set timeScale to 0 and load the Pause scene.
        AppStateManager.Instance.SetNewState(AppState.Pause);
    }

    public void HideGameUI()
    {
        m_hudManager.HideGameUI();
    }
    #endregion

    #endregion
}
