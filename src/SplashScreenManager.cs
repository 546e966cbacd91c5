/*
 * Shows the splash scene for two seconds, then asks the app state manager to switch to the main
 * menu. Start runs the base setup, stores the instance and launches the timed coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SplashScreenManager : SceneManagerBase
{
    #region INSTANCE
    private static SplashScreenManager _instance;
    public static SplashScreenManager Instance { get { return _instance; } }
    #endregion

    protected override void Start()
    {
        base.Start();

        _instance = this;

        Debug.Log("Splashscreen Manager started!");

        StartCoroutine(ProceedToMainMenu());
    }

    IEnumerator ProceedToMainMenu()
    {
        // WaitForSeconds follows scaled time, so a time scale of 0 would hold the splash
        // indefinitely.
        yield return new WaitForSeconds(2f);

        ActivateScene();
    }

    protected override void ActivateScene()
    {
        NotifyAppStateManager();
    }

    protected override void NotifyAppStateManager()
    {
        AppStateManager.Instance.SetNewState(AppState.MainMenu);
    }
}
