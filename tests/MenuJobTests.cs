/*
 * Drives the menu and run screens through a started GameHost by clicking, tapping, swiping,
 * pressing keys and waiting. It then checks the app state, Time.timeScale, the visible texts and
 * the stored preferences. Small helpers format numbers the way the screens do, read a named Text,
 * search the host's screen description for a part, and scan the loaded scenes by name. Each test
 * starts its own game and most of them finish back on the main menu. Every test ends by requiring
 * that Engine.Exceptions stayed empty.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 8 to 13: pause, game over, projects, credits, debug options and the highscore screen, each
/// driven through the started game.
/// </summary>
public class MenuJobTests
{
    /// <summary>
    /// Expected labels go through the same NumberFormatter N0 call as the screens, so the
    /// comparisons hold whatever grouping and culture that formatter applies.
    /// </summary>
    static string N0(float value)
    {
        return NumberFormatter.Format(NumberFormatter.FormatType.N0, value);
    }

    static string TextOf(string name)
    {
        return TestGame.Find<Text>(name).text;
    }

    /// <summary>
    /// This is a plain substring match on the host's screen description, so a part such as
    /// "CountdownImage[3]" matches wherever it appears in the dump.
    /// </summary>
    static bool Shows(GameHost game, string part)
    {
        return game.Screen().Contains(part);
    }

    /// <summary>
    /// Looks at every currently loaded scene, so callers can require that the previous menu scene
    /// was unloaded and not only that the new state was entered.
    /// </summary>
    static bool Loaded(string scene)
    {
        for (int i = 0; i < UnityEngine.SceneManagement.SceneManager.sceneCount; i++)
        {
            if (UnityEngine.SceneManagement.SceneManager.GetSceneAt(i).name == scene)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Runs until an obstacle ends the run and the game-over screen has started.
    /// </summary>
    static void RunUntilGameOver(GameHost game)
    {
        // Both conditions are awaited, because the GameOver state may be set before the ScoreValue
        // label exists. A run that never ends within 90 seconds fails here.
        Assert.True(game.WaitFor(() => game.State == AppState.GameOver && GameObject.Find("ScoreValue") != null, 90f));
    }

    [Fact]
    public void PauseByButtonKeyOrBackgroundStopsTimeShowsStatsAndResumesAfterCountdown()
    {
        GameHost game = TestGame.Start(RuntimePlatform.WindowsPlayer, null, true);
        game.StartRun();
        // Waiting for the first coin makes sure the run is moving and its stats are filled before
        // it is paused.
        Assert.True(game.WaitFor(() => GameManager.Instance.gameStatsVO.coins > 0, 15f));
        // Totals changed since they were last read (as the debug options do) show in the grid.
        TestGame.SetTotals(0f, 25f, 0f);

        Assert.True(game.Click("Pause"));
        // Points are captured right after pausing and compared again after a second of waiting:
        // with timeScale at 0 they must not change.
        GameStatsVO run = GameManager.Instance.gameStatsVO;
        int points = run.Points;
        game.Wait(1f);
        Assert.Equal(AppState.Pause, game.State);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(points, run.Points);
        Assert.Equal(N0(points), TextOf("PointsValue"));
        Assert.Equal(N0(run.coins), TextOf("CoinsValue"));
        // The third tools bar spans 20 to 30 tools of totals plus the run's tools. With totals of
        // 25 and 3 run tools, (25 + 3 - 20) / 10 = 0.8, clamped to 0..1, is the mask's right
        // anchor.
        Assert.Equal(Mathf.Clamp01((25f + run.tools - 20f) / 10f), TestGame.Find<RectTransform>("ToolsMask3").anchorMax.x, 3);

        Assert.True(game.Click("Resume"));
        // A second click is expected to find no clickable Resume, so the countdown cannot be
        // started twice.
        Assert.False(game.Click("Resume"));
        // The countdown must show 3, 2 and 1, each within two seconds, before the state goes back
        // to Game and time runs at full speed again.
        Assert.True(game.WaitFor(() => Shows(game, "CountdownImage[3]"), 2f));
        Assert.True(game.WaitFor(() => Shows(game, "CountdownImage[2]"), 2f));
        Assert.True(game.WaitFor(() => Shows(game, "CountdownImage[1]"), 2f));
        Assert.True(game.WaitFor(() => game.State == AppState.Game, 2f));
        Assert.Equal(1f, Time.timeScale);
        game.Wait(0.5f);
        // Points growing after half a second shows that the run really continues.
        Assert.True(run.Points > points);

        // The P key pauses at once, without a frame in between. The Resume button may need a
        // moment before it takes clicks, hence the WaitFor.
        game.Key(KeyCode.P);
        Assert.Equal(AppState.Pause, game.State);
        Assert.True(game.WaitFor(() => game.Click("Resume"), 2f));
        Assert.True(game.WaitFor(() => game.State == AppState.Game, 5f));

        // Sending the app to the background pauses as well. FinishRun from that pause goes to the
        // main menu, and the time scale is expected back at 1.
        game.Background();
        Assert.Equal(AppState.Pause, game.State);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(game.WaitFor(() => game.Click("FinishRun"), 2f));
        Assert.True(game.WaitFor(() => game.State == AppState.MainMenu && Shows(game, "buttons: Play"), 5f));
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void GameOverCountsUpSavesAndReportsHighscoreAddsResourcesThenReplaysOrGoesToMenu()
    {
        GameHost game = TestGame.Start(RuntimePlatform.Android, null, true);
        // A stored best of 500 and 5 stored tools let the test see the best replaced and the run's
        // tools added on top.
        PlayerPrefs.SetInt(Preferences.localHighscore, 500);
        PlayerPrefs.SetFloat(Preferences.resourcesTools, 5f);
        game.StartRun();
        Assert.True(game.WaitFor(() => GameManager.Instance.gameStatsVO.coins > 0, 15f));
        game.Swipe(InputController.SwipeDirection.left);
        RunUntilGameOver(game);

        GameStatsVO run = GameManager.Instance.gameStatsVO;
        // The run must beat 500 and earn points above its base, because the score label counts up
        // from PointsBase to Points.
        Assert.True(run.Points > 500 && run.PointsBase < run.Points && run.tools > 0);
        game.Wait(1.5f);
        // After 1.5 seconds the label still shows an in-between value. It is parsed with German
        // grouping (dots as thousands separators) and must lie strictly between base and total.
        int shown = int.Parse(TextOf("ScoreValue"), NumberStyles.AllowThousands, NumberFormatter.Culture_deDE);
        Assert.InRange(shown, run.PointsBase + 1, run.Points - 1);
        Assert.True(game.WaitFor(() => TextOf("ScoreValue") == N0(run.Points), 3f));
        Assert.True(run.coins > 0f);
        Assert.Equal(N0(run.coins), TextOf("CoinsValue"));

        // The new best is stored locally and reported as the board's first entry. The
        // LoadHighscores callback is read right after the call, so it is expected to run before
        // that call returns.
        Assert.Equal(run.Points, Preferences.GetLocalHighScore());
        IScore[] board = null;
        HighscoreManager.Instance.LoadHighscores(scores => board = scores);
        Assert.Equal(run.Points, board[0].value);
        // The run's tools are added to the 5 stored earlier.
        Assert.Equal(5f + run.tools, Preferences.GetTotalResources().tools);

        GameManager first = GameManager.Instance;
        // Once Replay is taken, both Menu and Replay are refused, so a second choice cannot start
        // while the first transition runs.
        Assert.True(game.Click("Replay"));
        Assert.False(game.Click("Menu"));
        Assert.False(game.Click("Replay"));
        // A different GameManager instance shows that the run was rebuilt rather than resumed.
        Assert.True(game.WaitFor(() => game.State == AppState.Game && !ReferenceEquals(first, GameManager.Instance)
            && GameManager.Instance.gameState == GameManager.GameState.running, 10f));

        RunUntilGameOver(game);
        Assert.True(game.WaitFor(() => game.Click("Menu"), 5f));
        Assert.True(game.WaitFor(() => game.State == AppState.MainMenu && Shows(game, "buttons: Play"), 5f));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ProjectsBrowseShowCostsRefuseBuildSpendResourcesAndToggleHorse()
    {
        GameHost game = TestGame.Start(RuntimePlatform.Android, null, true);
        // Thirty of each resource covers the horse but not the bridge's tools cost, as the cost
        // markers later show.
        TestGame.SetTotals(30f, 30f, 30f);
        Assert.True(game.WaitFor(() => game.Click("Projects"), 5f));
        Assert.True(game.WaitFor(() => game.State == AppState.Projects && Shows(game, "ToolsCost["), 5f));
        ScrollRectSnap pages = TestGame.Find<ScrollRectSnap>("ProjectsScrollView");
        Assert.Equal(0, pages.ActiveHorizontalIndex);
        // On the first page the left arrow takes no click.
        Assert.False(game.Click("LeftArrow"));
        Assert.Contains("ToolsProgress[bar], ToolsCost[cost_ok]", game.Screen());
        Assert.Equal("Horse", TextOf("Name_horse"));

        // The arrow, a drag and a tile tap each move the snapped page: the right arrow goes to 1,
        // a 600-unit drag left goes to 2, and tapping the bridge tile goes to its page, 3.
        Assert.True(game.Click("RightArrow"));
        Assert.Equal(1, pages.ActiveHorizontalIndex);
        Assert.True(game.Drag("ProjectsScrollView", -600f));
        Assert.Equal(2, pages.ActiveHorizontalIndex);
        Assert.True(game.Tap("Tile_bridge"));
        Assert.Equal(3, pages.ActiveHorizontalIndex);
        // The tile strip has no snap of its own: dragged to its start, the pages follow.
        Assert.True(game.Drag("ProjectTilesView", 1000f));
        Assert.Equal(0, pages.ActiveHorizontalIndex);
        Assert.True(game.Tap("Tile_bridge"));
        // The bridge is on the last page, so the right arrow is refused there. Its tools cost is
        // marked missing, with a short bar.
        Assert.False(game.Click("RightArrow"));
        Assert.Contains("ToolsProgress[bar_short], ToolsCost[cost_missing]", game.Screen());

        // Build opens the confirmation, but confirming is refused while resources are short.
        // Nothing is bought, and Abort closes the dialog.
        Assert.True(game.Click("Build"));
        Assert.False(game.Click("BuildConfirm"));
        Assert.False(ProjectManager.Instance.checkIfprojectIsBought("bridge"));
        Assert.True(game.Click("Abort"));

        Assert.True(game.Tap("Tile_horse"));
        Assert.True(game.Click("Build"));
        // The wait gives the speech bubble time to show its text before it is read.
        game.Wait(2.5f);
        Assert.Equal("The real projects are waiting for you at www.game-site.example", TextOf("SpeechBubbleText"));
        // Confirming the horse buys and activates it and takes its cost out of 30/30/30, leaving
        // 10/5/15. The button turns into Deactivate and the Stumble bonus becomes 1.
        Assert.True(game.Click("BuildConfirm"));
        Assert.True(ProjectManager.Instance.checkIfprojectIsBought("horse"));
        Assert.True(ProjectManager.Instance.CheckIfprojectIsActive("horse"));
        ResourcesVO left = Preferences.GetTotalResources();
        Assert.Equal(new[] { 10f, 5f, 15f }, new[] { left.tools, left.supplies, left.decorations });
        Assert.Equal("Deactivate", TextOf("BuildConfirmLabel"));
        Assert.Equal(1f, ProjectManager.Instance.GetEffectBonus(ProjectDefinition.BonusEffect.Stumble));

        // Pressing the button again only switches the horse off. It stays bought, the Stumble
        // bonus drops to 0, and no resources are spent or refunded.
        Assert.True(game.Click("BuildConfirm"));
        Assert.True(ProjectManager.Instance.checkIfprojectIsBought("horse"));
        Assert.False(ProjectManager.Instance.CheckIfprojectIsActive("horse"));
        Assert.Equal("Activate", TextOf("BuildConfirmLabel"));
        Assert.Equal(0f, ProjectManager.Instance.GetEffectBonus(ProjectDefinition.BonusEffect.Stumble));
        Assert.Equal(10f, Preferences.GetTotalResources().tools);

        Assert.True(game.Click("Abort"));
        Assert.True(game.Click("Back"));
        Assert.True(game.WaitFor(() => game.State == AppState.MainMenu && Shows(game, "buttons: Play"), 5f));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void CreditsOpenAndBackReturnsToTheMenu()
    {
        GameHost game = TestGame.Start();
        Assert.True(game.WaitFor(() => game.Click("Credits"), 5f));
        // Play still takes a click while the switch to the credits runs, yet the state stays
        // Credits, so the later choice does not win.
        Assert.True(game.Click("Play"));
        Assert.Equal(AppState.Credits, game.State);
        // The credits text must be showing and the main menu scene must be unloaded.
        Assert.True(game.WaitFor(() => game.State == AppState.Credits && Shows(game, "CreditsText")
            && !Loaded("MainMenu"), 5f));

        Assert.True(game.WaitFor(() => game.Click("Back"), 2f));
        Assert.True(game.WaitFor(() => game.State == AppState.MainMenu && Shows(game, "buttons: Play")
            && !Loaded("Credits"), 5f));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void DebugOptionsSetAndClearResourcesAndEnableOnlineHighscore()
    {
        GameHost game = TestGame.Start();
        Assert.True(game.WaitFor(() => game.State == AppState.MainMenu, 5f));
        // Online features are switched off first, so the Highscore button is refused later until
        // EnableHighscore turns them back on.
        HighscoreManager.Instance.OnlineFeaturesEnabled = false;
        Assert.True(game.WaitFor(() => game.Click("Debug"), 5f));
        Assert.True(game.WaitFor(() => game.State == AppState.DebugOptions && !Loaded("MainMenu"), 5f));
        // Each Set button fills only its own resource to 100. Supplies stays 0 after SetTools.
        Assert.True(game.Click("SetTools"));
        Assert.Equal(100f, Preferences.GetTotalResources().tools);
        Assert.Equal(0f, Preferences.GetTotalResources().supplies);
        Assert.True(game.Click("SetSupplies"));
        Assert.True(game.Click("SetDecorations"));
        ResourcesVO set = Preferences.GetTotalResources();
        Assert.Equal(new[] { 100f, 100f, 100f }, new[] { set.tools, set.supplies, set.decorations });
        // ClearData brings all three totals back to 0.
        Assert.True(game.Click("ClearData"));
        ResourcesVO cleared = Preferences.GetTotalResources();
        Assert.Equal(new[] { 0f, 0f, 0f }, new[] { cleared.tools, cleared.supplies, cleared.decorations });

        Assert.True(game.Click("Back"));
        Assert.True(game.WaitFor(() => game.State == AppState.MainMenu && Shows(game, "buttons: Play"), 5f));
        // With online features off, the Highscore button takes no click.
        Assert.False(game.Click("Highscore"));

        Assert.True(game.WaitFor(() => game.Click("Debug"), 5f));
        Assert.True(game.WaitFor(() => game.State == AppState.DebugOptions && !Loaded("MainMenu"), 5f));
        Assert.True(game.Click("EnableHighscore"));
        Assert.True(HighscoreManager.Instance.OnlineFeaturesEnabled);
        Assert.True(game.Click("Back"));
        Assert.True(game.WaitFor(() => game.State == AppState.MainMenu && Shows(game, "buttons: Play"), 5f));
        Assert.True(game.Click("Highscore"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void HighscoreScreenShowsTheReportedScoreAndBackReturns()
    {
        GameHost game = TestGame.Start(RuntimePlatform.Android, null, true);
        game.StartRun();
        // Online features are on by default here, so the game-over score is reported to the board.
        Assert.True(HighscoreManager.Instance.OnlineFeaturesEnabled);
        RunUntilGameOver(game);
        int points = GameManager.Instance.gameStatsVO.Points;
        Assert.True(game.WaitFor(() => game.Click("Menu"), 5f));
        Assert.True(game.WaitFor(() => game.State == AppState.MainMenu && game.Click("Highscore"), 5f));
        Assert.True(game.WaitFor(() => game.State == AppState.Highscore && !Loaded("MainMenu"), 5f));

        // The board has a single entry: rank 1, the name Player and the run's points. The second
        // row's name is disabled.
        Assert.Equal("1", TextOf("Rank1"));
        Assert.Equal("Player", TextOf("Name1"));
        Assert.Equal(N0(points), TextOf("Score1"));
        Assert.False(TestGame.Find<Text>("Name2").enabled);

        Assert.True(game.Click("Back"));
        Assert.True(game.WaitFor(() => game.State == AppState.MainMenu && Shows(game, "buttons: Play"), 5f));
        Assert.Empty(Engine.Exceptions);
    }
}
