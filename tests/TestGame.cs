using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example does and drives it with the example's calls.
/// </summary>
static class TestGame
{
    /// <summary>
    /// A fresh start (prefs in memory unless a file is given); the first run's tutorial can be marked done.
    /// </summary>
    public static GameHost Start(RuntimePlatform platform = RuntimePlatform.Android, string prefs = null, bool tutorialDone = false)
    {
        GameHost game = new GameHost(platform, 1, prefs);
        if (tutorialDone)
            Preferences.SetHasTutorialBeenCompleted();
        return game;
    }

    /// <summary>
    /// Runs frames until the condition holds; false when maxSeconds of frames pass first.
    /// </summary>
    public static bool WaitFor(this GameHost game, Func<bool> condition, float maxSeconds = 30f)
    {
        for (int frame = 0; frame < maxSeconds * 60f; frame++)
        {
            if (condition())
                return true;
            game.Frame();
        }
        return condition();
    }

    /// <summary>
    /// From the start to a running game: the menu, Play, the intro (the tutorial must be done).
    /// </summary>
    public static void StartRun(this GameHost game)
    {
        Assert.True(game.WaitFor(() => game.Click("Play"), 5f));
        Assert.True(game.WaitFor(() => GameManager.Instance.gameState == GameManager.GameState.running, 10f));
    }

    public static void StoreProject(string id, bool bought, bool active)
    {
        Preferences.SetProjectState(id, new ProjectPreferenceSerializer(id, bought, active).ToJson());
    }

    public static void SetTotals(float supplies, float tools, float decorations)
    {
        PlayerPrefs.SetFloat(Preferences.resourcesSupplies, supplies);
        PlayerPrefs.SetFloat(Preferences.resourcesTools, tools);
        PlayerPrefs.SetFloat(Preferences.resourcesDecorations, decorations);
    }

    public static T Find<T>(string name) where T : Component
    {
        GameObject go = GameObject.Find(name);
        Assert.True(go != null, "no active object " + name);
        return go.GetComponent<T>();
    }
}
