/*
 * Handles the debug menu buttons: they hand a fixed resource key to Preferences, clear the stored
 * preferences, return to the main menu, or turn on the highscore manager's online features.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIDebugManager : SceneManagerBase
{
    public void OnSetToolsClicked()
    {
        Preferences.SetDebugResource("resourcesTools");
    }

    public void OnSetDecorClicked()
    {
        Preferences.SetDebugResource("resourcesDecorations");
    }

    public void OnSetSuppliesClicked()
    {
        Preferences.SetDebugResource("resourcesSupplies");
    }

    public void OnClearDataClicked()
    {
        Preferences.ClearPreferences();
    }

    public void OnBackClicked()
    {
        AppStateManager.Instance.SetNewState(AppState.MainMenu);
    }

    public void OnActivateHighScoreClicked()
    {
        HighscoreManager.Instance.OnlineFeaturesEnabled = true;
    }

}
