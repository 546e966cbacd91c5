using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

//------------------------------------------------------------------------------
// AppStateManager.cs   (Created on: 20.02.2016)
//
// Purpose: The AppStateManager switches between the various different scenes
//          within the App. It will load scenes into parallel. When a scene is
//          loaded it triggers an event that sets the new AppState. The old
//          scene is removed in a second step, when the old scene was faded out.
//          The transition will also take care of allowing or not the swtich
//          between scenes.
//
//-----------------------------------------------------------------------------
public class AppStateManager : MonoBehaviour
{
    public delegate void OnAppStateChangeEvent(AppState state);
    public static event OnAppStateChangeEvent onAppStateChangeEvent;
    public delegate void OnSceneDestroyEvent(List<AppState> state);
    public static event OnSceneDestroyEvent onSceneDestroyEvent;

    private Dictionary<AppState, SceneProperties> sceneProperties;
    [SerializeField]
    private AppState _currentState = AppState.none;
    /// <summary>
    /// Read-only outside this class; it changes only through SetNewState, so every change runs the
    /// flow check and raises onAppStateChangeEvent.
    /// </summary>
    public AppState currentState
    {
        get
        {
            return _currentState;
        }
    }

    /// <summary>
    /// Set in Awake with no duplicate check, so the last AppStateManager to wake becomes the one
    /// every caller reaches.
    /// </summary>
    private static AppStateManager _instance;
    public static AppStateManager Instance
    {
        get
        {
            return _instance;
        }
    }

    public Camera m_FallbackCamera;

    /// <summary>
    /// States whose scenes should be unloaded once the scene that replaces them has faded. While it
    /// is not empty, SetNewState ignores every request.
    /// </summary>
    private List<AppState> scenesToUnload = new List<AppState>();
    //=============================================================================
    #region UNITY FUNKTIONS

    private void Awake()
    {
        _instance = this;
        // Each state maps to one scene name. TryLoadScene and TryUnloadScene index this dictionary
        // directly, so a state missing here throws KeyNotFoundException.
        sceneProperties = new Dictionary<AppState, SceneProperties>();

        // Scene properties, add the list as needed.
        sceneProperties.Add(AppState.SplashScreen, new SceneProperties("Splashscreen"));
        sceneProperties.Add(AppState.MainMenu, new SceneProperties("MainMenu"));
        sceneProperties.Add(AppState.Credits, new SceneProperties("Credits"));
        sceneProperties.Add(AppState.Projects, new SceneProperties("Projects"));
        sceneProperties.Add(AppState.Game, new SceneProperties("Game"));
        sceneProperties.Add(AppState.GameOver, new SceneProperties("GameOver"));
        sceneProperties.Add(AppState.Pause, new SceneProperties("Pause"));
        sceneProperties.Add(AppState.DebugOptions, new SceneProperties("DebugOptions"));
        sceneProperties.Add(AppState.ScreenFade, new SceneProperties("ScreenFade"));
        sceneProperties.Add(AppState.Highscore, new SceneProperties("Highscore"));

        // Setting the first state here loads the splash scene with the fallback camera on. The
        // fade scene is loaded after it and stays loaded for the whole run.
        SetNewState(AppState.SplashScreen);

        // ScreenFadeScene is always loaded. It will fade in the scene once they are loaded (ScreenFadeManager)!
        TryLoadScene(AppState.ScreenFade);
    }

    #endregion

    //=============================================================================
    #region PUBLIC FUNKTIONS

    public void SetFallbackCameraActive(bool enable)
    {
        m_FallbackCamera.gameObject.SetActive(enable);
    }

    /// <summary>
    /// Repeating the current state is ignored, and so is any request made while scenes are still
    /// queued for unloading. The state and the event change only when AppStateFlowEvaluator allows
    /// the move.
    /// </summary>
    public void SetNewState(AppState state)
    {
        if(state == _currentState)
        {
            return;
        }

        // We should only change the state when all scenes are unload..
        if(scenesToUnload.Count > 0)
        {
            return;
        }

        // Check if the state change is possible
        if (AppStateFlowEvaluator.EvaluateStateChange(_currentState, state))
        {
            // The fallback camera is switched off before loading, because LoadScene turns it back
            // on for the splash screen and for leaving Pause for the menu.
            SetFallbackCameraActive(false);

            // Load the appropriate scene
            LoadScene(_currentState, state);

            // Update the state
            _currentState = state;
            if (onAppStateChangeEvent != null)
                onAppStateChangeEvent.Invoke(_currentState);
        }
        else
        {

            Debug.LogError("You are not allowed to change the AppState from " + _currentState + " to " + state);
        }
    }

    #endregion

    //=============================================================================
    #region PRIVATE FUNKTIONS
    //
    // 1. Scene loading functions (loading, unloading of additive scenes)
    // 2. Properties
    //

    private void LoadScene(AppState currentState, AppState newState)
    {
        Debug.Log("LOAD SCENE: " + currentState + " " + newState);
        if (newState == AppState.SplashScreen)
        {
            SetFallbackCameraActive(true);
            TryLoadScene(AppState.SplashScreen);
        }

        if (newState == AppState.Credits)
        {
            TryLoadScene(AppState.Credits);
        }

        if (newState == AppState.Projects)
        {
            SoundManager.Instance.PlayBackgroundMusic("Results&Projects", true);
            TryLoadScene(AppState.Projects);
        }

        if (newState == AppState.MainMenu)
        {
            // The menu is shown on top of the game scene, so Game is loaded along with MainMenu.
            // TryLoadScene skips any scene that is already loaded.
            TryLoadScene(AppState.Game);
            TryLoadScene(AppState.MainMenu);
        }

        if (newState == AppState.Game)
        {
            // When play resumes from Pause, the music keeps playing instead of restarting.
            if (currentState != AppState.Pause)
            {
                SoundManager.Instance.PlayBackgroundMusic("GAMEPLAY01", true);
            }
            TryLoadScene(AppState.Game);
        }

        if(newState == AppState.GameOver)
        {
            TryLoadScene(AppState.GameOver);
        }

        if(newState == AppState.Pause)
        {
            // Gameplay is frozen while paused. The time scale goes back to 1 only on the Pause to
            // MainMenu path below.
            Time.timeScale = 0.0F;
            TryLoadScene(AppState.Pause);
        }

        if (newState == AppState.DebugOptions)
        {
            TryLoadScene(AppState.DebugOptions);
        }

        if(newState == AppState.Highscore)
        {
            TryLoadScene(AppState.Highscore);
            // The game scene stays loaded under GameOver and is unloaded here only when the
            // highscore scene takes over.
            AddSceneToUnload(AppState.Game);
        }

        // The request to unload old scenes should only done in those cases,
        // because we need to finish the animations before we can unload the old scenes
        if (currentState == AppState.SplashScreen ||
            currentState == AppState.Projects ||
            currentState == AppState.Credits ||
            currentState == AppState.MainMenu ||
            currentState == AppState.Game ||
            currentState == AppState.GameOver ||
            currentState == AppState.DebugOptions ||
            currentState == AppState.Highscore)
        {
            // Pause and GameOver are overlays, so the scene below them stays loaded. Queued scenes
            // are unloaded later, after their own fade-out, through onSceneDestroyEvent.
            if (newState != AppState.Pause && newState != AppState.GameOver)
            {
                AddSceneToUnload(currentState);
            }
        }

        // Special unload senarios for DebugOptions! We want to keep the gameplay running, if we enter DEBUG
        if (newState == AppState.DebugOptions)
        {
            // The menu is removed but Game stays loaded, so gameplay keeps running behind the
            // debug options.
            AddSceneToUnload(AppState.MainMenu);
        }

        if (currentState == AppState.DebugOptions &&
            newState == AppState.MainMenu)
        {
            TryLoadScene(AppState.Game);
        }

        if(currentState == AppState.Pause &&
            newState == AppState.MainMenu)
        {
            // We need to enable the fallback mode, because we are leaving the game perspective now...
            SetFallbackCameraActive(true);

            // The game scene is unloaded and then loaded again to reset the run. Pause is unloaded
            // in between so that the overlay does not survive the reset.
            TryUnloadScene(AppState.Game);
            TryUnloadScene(AppState.Pause);
            TryLoadScene(AppState.Game);
            Time.timeScale = 1.0f;
        }

        if(currentState == AppState.SplashScreen &&
            newState == AppState.MainMenu)
        {
            // Authentication starts only once, when leaving the splash screen.
            HighscoreManager.Instance.StartAuthenticationFlow();
        }
    }
    private void AddSceneToUnload(AppState state)
    {
        if (!scenesToUnload.Contains(state))
        {
            Debug.Log("Add to Unload Queue " + state);
            scenesToUnload.Add(state);
        }
    }
    /// <summary>
    /// Called when a scene reports that it has loaded. It then broadcasts the unload queue so that
    /// each scene in the queue can fade out.
    /// </summary>
    public void OnSceneLoaded(AppState newScene)
    {
        Debug.Log("SCENE LOADED " + newScene);
        if (newScene == AppState.Game)
        {
            SetFallbackCameraActive(false);
            // Once Game has loaded, the Pause and GameOver overlays are unloaded at once, without
            // a fade.
            TryUnloadScene(AppState.Pause);
            TryUnloadScene(AppState.GameOver);
        }

        if (onSceneDestroyEvent != null)
            onSceneDestroyEvent.Invoke(scenesToUnload);
    }


    // Scene loading handling
    private void TryLoadScene(AppState state)
    {
        // The isLoaded flag is set in the same call as the load request, so a second request made
        // before Unity has finished loading is ignored.
        if (!sceneProperties[state].isLoaded)
        {
            Debug.Log("Load scene " + state);
            UnityEngine.SceneManagement.SceneManager.LoadScene(sceneProperties[state].name, LoadSceneMode.Additive);
            sceneProperties[state].isLoaded = true;
        }
    }
    public void TryUnloadScene(AppState state)
    {
        if (sceneProperties[state].isLoaded)
        {
            Debug.Log("Unload scene " + state);
            UnityEngine.SceneManagement.SceneManager.UnloadScene(sceneProperties[state].name);
            sceneProperties[state].isLoaded = false;
        }
        // The state is always removed from the queue, even if its scene was not loaded, so
        // SetNewState cannot stay blocked.
        scenesToUnload.Remove(state);
    }


    //
    // Simple SceneProperties.
    //
    private class SceneProperties
    {
        public string name = string.Empty;
        public bool isLoaded = false;

        public SceneProperties(string _name)
        {
            name = _name;
        }
    }

    #endregion
}
