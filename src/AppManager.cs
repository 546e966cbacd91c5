/*
 * Caps the frame rate at 60, hands the inspector-chosen starting state to the app state manager on
 * Start, and listens for state changes while enabled.
 */
using UnityEngine;

public class AppManager : MonoBehaviour
{
    public AppState startingAppState;

    void Start()
    {
        Application.targetFrameRate = 60;
        AppStateManager.Instance.SetNewState(startingAppState);
    }

    void OnEnable()
    {
        AppStateManager.onAppStateChangeEvent += OnAppStateChange;
    }

    void OnDisable()
    {
        AppStateManager.onAppStateChangeEvent -= OnAppStateChange;
    }

    void OnAppStateChange(AppState state)
    {
    }
}
