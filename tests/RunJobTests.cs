/*
 * Drives a started game through each start and run job. Every test builds a fresh GameHost through
 * TestGame, advances it frame by frame with Frame, Wait and WaitFor, and asserts on the text dump
 * from Screen(), on the singleton managers and on Time. The helpers read the runner and stats from
 * those singletons, store project states, find playing sounds and parse HUD numbers. The tests
 * share singletons and preferences, so they depend on the assembly-wide switch in TestGame that
 * turns off parallel runs. Each test ends by requiring Engine.Exceptions to be empty.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test per job of the game's start and run (DESIGN.md jobs 1 to 7), each through a started game.
/// </summary>
public class RunJobTests
{
    /// <summary>
    /// Re-reads the singleton on every access instead of caching it, so it still works after a test
    /// calls TestGame.Start again.
    /// </summary>
    static RunnerController Runner
    {
        get { return SceneManager.Instance.playableCharacter; }
    }

    static GameStatsVO Stats
    {
        get { return GameManager.Instance.gameStatsVO; }
    }

    /// <summary>
    /// Stores every id as bought and active, then rebuilds the bonus dictionary once from the full
    /// set; the tests call this before StartRun so the run begins with the bonuses.
    /// </summary>
    static void ActivateProjects(params string[] ids)
    {
        foreach (string id in ids)
            TestGame.StoreProject(id, true, true);
        ProjectManager.Instance.GenerateBonusEffectDictionary();
    }

    static bool SoundPlaying(string clipPrefix)
    {
        // Looks at every AudioSource FindObjectsOfType returns and matches playing ones by
        // clip-name prefix; sources without a clip are skipped so the name check cannot throw.
        return Object.FindObjectsOfType<AudioSource>().Any(a => a.isPlaying && a.clip != null && a.clip.name.StartsWith(clipPrefix));
    }

    /// <summary>
    /// The number a HUD text shows ("Distance: Distanz: 21m", "Score: 1.234").
    /// </summary>
    static int Number(string screen, string textName)
    {
        // Two spaces, the text name and ": ", then \D* skips any repeated label. For "  Distance:
        // Distanz: 21m" the group is "21"; for "  Score: 1.234" it is "1.234".
        Match m = Regex.Match(screen, "  " + textName + @": \D*([\d.]+)");
        Assert.True(m.Success, "no " + textName + " in\n" + screen);
        // Dots are removed as thousands separators, so "1.234" becomes 1234.
        return int.Parse(m.Groups[1].Value.Replace(".", ""));
    }

    [Fact]
    public void BootShowsTheSplashThenTheMenuWithMusicSignInAndHighscore()
    {
        GameHost game = TestGame.Start();
        // The highscore is stored before the first frame, so the menu later shows it grouped as
        // 1.234.
        Preferences.SetLocalHighscore(1234);
        game.Frame();
        Assert.Contains("SplashTitle: Loading...", game.Screen());
        // Online features are still off on the splash frame and must be on once the menu has
        // settled.
        Assert.False(HighscoreManager.Instance.OnlineFeaturesEnabled);

        Assert.True(game.WaitFor(() => game.State == AppState.MainMenu, 3f));
        // The menu state is reached between 2 and 2.2 seconds of game time, yet its button list is
        // still empty at that moment.
        Assert.InRange(Time.time, 2f, 2.2f);
        Assert.Contains("buttons: \n", game.Screen());
        // A centred item among the sliding ones keeps its place, and the slides after it still run.
        Assert.True(game.WaitFor(() => Object.FindObjectOfType<MainMenuManager>() != null, 1f));
        MainMenuManager menu = Object.FindObjectOfType<MainMenuManager>();
        menu.xAnimationTransforms.Insert(0, Build.Ui("Centred", menu.transform, 100f, 100f, 0f, 300f));
        // 1.5 seconds lets every slide finish; only then are all six buttons listed.
        game.Wait(1.5f);
        string screen = game.Screen();
        Assert.Contains("HighscoreValue: 1.234", screen);
        Assert.Contains("buttons: Play, Credits, Music[on], Sfx[on], Highscore, Debug\n", screen);
        Assert.Equal("INTRO01", SoundManager.Instance.BackgroundAudioSource.clip.name);
        Assert.True(SoundManager.Instance.BackgroundAudioSource.isPlaying);
        Assert.True(HighscoreManager.Instance.OnlineFeaturesEnabled);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void MusicAndSfxTogglesInMenuAndPauseMuteAndSurviveARestart()
    {
        string prefs = Path.GetTempFileName();
        try
        {
            GameHost game = TestGame.Start(prefs: prefs, tutorialDone: true);
            // Click is retried every frame until the Music button exists, so WaitFor returns true
            // on the first successful click.
            Assert.True(game.WaitFor(() => game.Click("Music"), 5f));
            Assert.True(game.Click("Sfx"));
            Assert.Contains("Music[off], Sfx[off]", game.Screen());
            Assert.True(SoundManager.Instance.BackgroundAudioSource.mute);
            // While sound effects are off, PlaySound returns null; after they are switched back on
            // it must return a source.
            Assert.Null(SoundManager.Instance.PlaySound("Menu/navigation"));
            Assert.Empty(Engine.Exceptions);

            // No tutorialDone here: the flag and the two toggles come back from the same prefs
            // file, and StartRun needs the flag.
            game = TestGame.Start(prefs: prefs);
            Assert.True(game.WaitFor(() => game.Screen().Contains("Music[off], Sfx[off]"), 5f));
            Assert.True(SoundManager.Instance.BackgroundAudioSource.mute);
            Assert.Null(SoundManager.Instance.PlaySound("Menu/navigation"));

            game.StartRun();
            Assert.True(game.Click("Pause"));
            Assert.True(game.WaitFor(() => game.Click("Music"), 3f));
            Assert.True(game.Click("Sfx"));
            // Toggling sound inside the pause screen must not leave the Pause state.
            Assert.Equal(AppState.Pause, game.State);
            Assert.Contains("Music[on], Sfx[on]", game.Screen());
            Assert.False(SoundManager.Instance.BackgroundAudioSource.mute);
            Assert.NotNull(SoundManager.Instance.PlaySound("Menu/navigation"));
            Assert.Empty(Engine.Exceptions);
        }
        finally
        {
            // Deleting in finally removes the temp prefs file even when an assertion fails.
            File.Delete(prefs);
        }
    }

    [Fact]
    public void FirstRunOpensTheDoorsTeachesEachSwipeThenRunsOnAFreshTrack()
    {
        // A file-backed prefs store lets the second Start below see that the tutorial is complete.
        string prefs = Path.GetTempFileName();
        try
        {
            GameHost game = TestGame.Start(prefs: prefs);
            Assert.True(game.WaitFor(() => game.Click("Play"), 5f));
            // Find asserts the doors are active right after Play, before they open.
            Transform left = TestGame.Find<Transform>("DoorLeft"), right = TestGame.Find<Transform>("DoorRight");
            Assert.Equal(GameManager.GameState.intro, GameManager.Instance.gameState);
            Assert.True(game.WaitFor(() => GameManager.Instance.gameState == GameManager.GameState.tutorial, 10f));
            // Once the tutorial state is reached, both doors have moved more than 3 units out from
            // the centre.
            Assert.True(left.position.x < -3f && right.position.x > 3f, "doors not open");

            // A wrong swipe keeps time stopped and the hint shown; the right one lets the runner go on.
            Assert.True(game.WaitFor(() => GameManager.Instance.waitForTriggerInput, 10f));
            game.Swipe(InputController.SwipeDirection.right);
            game.Wait(1f);
            // The wrong swipe leaves time scale near zero and the runner in the centre lane.
            Assert.True(Time.timeScale < 0.05f);
            Assert.Contains("SwipeLeftText: Swipe left", game.Screen());
            Assert.Equal(0f, Runner.transform.position.x, 2);
            game.Swipe(InputController.SwipeDirection.left);
            // The right swipe clears the wait inside the same call, without needing another frame.
            Assert.False(GameManager.Instance.waitForTriggerInput);
            // The remaining two hints come in this order: right, then up.
            foreach (InputController.SwipeDirection swipe in new[] { InputController.SwipeDirection.right, InputController.SwipeDirection.up })
            {
                Assert.True(game.WaitFor(() => GameManager.Instance.waitForTriggerInput, 10f));
                game.Swipe(swipe);
                Assert.False(GameManager.Instance.waitForTriggerInput);
            }
            Assert.True(game.WaitFor(() => GameManager.Instance.gameState == GameManager.GameState.running, 10f));
            Assert.True(Preferences.GetHasTutorialBeenCompleted());

            // Running: distance and score rise, the track is renewed ahead and the world shifted back.
            SceneManager.Instance.Balancing.enableCollisions = false;
            // Taken while the tutorial segment is still the first element; it must be gone from
            // the list by distance 150.
            SceneElement tutorial = SceneManager.Instance.sceneElements[0];
            Assert.True(game.WaitFor(() => Stats.distance > 60f, 15f));
            float z60 = Runner.transform.position.z;
            int points60 = Stats.Points;
            Assert.True(game.WaitFor(() => Stats.distance > 150f, 15f));
            float z = Runner.transform.position.z;
            // Between distance 60 and 150 the runner covers 90 units, yet its z changes by less
            // than 25, which shows the world is moved back under it.
            Assert.True(Mathf.Abs(z - z60) < 25f, "runner moved from z " + z60 + " to " + z);
            Assert.True(Stats.Points > points60);
            Assert.DoesNotContain(tutorial, SceneManager.Instance.sceneElements);
            // Every element ends no more than 60 units behind the runner, and the last one ends
            // over 50 units ahead.
            Assert.All(SceneManager.Instance.sceneElements, e => Assert.True(e.ElementEnd.z > z - 60f));
            Assert.True(SceneManager.Instance.sceneElements.Last().ElementEnd.z > z + 50f);
            AnimationCurve speed = SceneManager.Instance.Balancing.speedCurve;
            // Without bonuses, RunSpeed stays within 0.3 of the speed curve at the current level
            // time.
            Assert.InRange(SceneManager.Instance.RunSpeed, speed.Evaluate(GameManager.Instance.LevelTime) - 0.3f, speed.Evaluate(GameManager.Instance.LevelTime) + 0.3f);
            Assert.Equal(GameManager.GameState.running, GameManager.Instance.gameState);
            Assert.Empty(Engine.Exceptions);

            // The next start shows Projects and its run skips the tutorial; the bridge's acceleration bonus runs
            // the speed curve ahead of the level time.
            game = TestGame.Start(prefs: prefs);
            // After the completed tutorial the menu lists Projects between Play and Credits.
            Assert.True(game.WaitFor(() => game.Screen().Contains("buttons: Play, Projects, Credits"), 5f));
            ActivateProjects("bridge");
            game.StartRun();
            Assert.DoesNotContain(SceneManager.Instance.sceneElements, e => e.name.StartsWith("TutorialSegment"));
            SceneManager.Instance.Balancing.enableCollisions = false;
            // Puts the level time at 100 so the bonus's lead over the curve can be measured far
            // along it.
            Build.Set(GameManager.Instance, "_levelTime", 100f);
            game.Wait(4f);
            Assert.True(SceneManager.Instance.RunSpeed > SceneManager.Instance.Balancing.speedCurve.Evaluate(GameManager.Instance.LevelTime) + 0.5f);
            Assert.Empty(Engine.Exceptions);
        }
        finally
        {
            File.Delete(prefs);
        }
    }

    [Fact]
    public void SwipesOnAPhoneAndArrowKeysElsewhereChangeLanesAndJump()
    {
        GameHost game = TestGame.Start(tutorialDone: true);
        game.StartRun();
        SceneManager.Instance.Balancing.enableCollisions = false;
        // Lane 2 is the outer lane; from the centre, two left steps must land at its mirrored
        // offset -outer.
        float outer = SceneManager.Instance.SceneDescription.GetLaneOffset(2).x;
        game.Swipe(InputController.SwipeDirection.left);
        game.Swipe(InputController.SwipeDirection.left);
        game.Wait(0.5f);
        Assert.Equal(-outer, Runner.transform.position.x, 2);
        // From -outer, two right steps reach outer; the third must not move past it.
        for (int i = 0; i < 3; i++)
            game.Swipe(InputController.SwipeDirection.right);
        game.Wait(0.5f);
        Assert.Equal(outer, Runner.transform.position.x, 2);
        game.Swipe(InputController.SwipeDirection.up);
        game.Wait(0.3f);
        Assert.True(Runner.transform.position.y > 0.5f);
        game.Wait(1.5f);
        // After 1.8 seconds in total, the jump has landed back at height 0.
        Assert.Equal(0f, Runner.transform.position.y, 3);
        // A touch the system cancels after its swipe leaves the next touch free to swipe.
        Vector2 start = new Vector2(540f, 960f);
        // From the right lane, reaching -outer takes two left moves: one from this cancelled touch
        // and one from the swipe that follows it.
        Input.SetTouches(new Touch { phase = TouchPhase.Began, position = start });
        game.Frame();
        Input.SetTouches(new Touch { phase = TouchPhase.Moved, position = start + Vector2.left * 200f });
        game.Frame();
        Input.SetTouches(new Touch { phase = TouchPhase.Canceled, position = start + Vector2.left * 200f });
        game.Frame();
        game.Swipe(InputController.SwipeDirection.left);
        game.Wait(0.5f);
        Assert.Equal(-outer, Runner.transform.position.x, 2);
        Assert.Empty(Engine.Exceptions);

        // On a desktop platform the arrow keys move and jump the runner just as swipes do on the
        // phone.
        game = TestGame.Start(RuntimePlatform.WindowsPlayer, tutorialDone: true);
        game.StartRun();
        SceneManager.Instance.Balancing.enableCollisions = false;
        game.Key(KeyCode.LeftArrow);
        game.Key(KeyCode.LeftArrow);
        game.Wait(0.5f);
        Assert.Equal(-outer, Runner.transform.position.x, 2);
        game.Key(KeyCode.UpArrow);
        game.Wait(0.3f);
        Assert.True(Runner.transform.position.y > 0.5f);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void PickupsAddCoinPointsAndResourcesWithTheProjectBonusesAndPlaySounds()
    {
        GameHost game = TestGame.Start(tutorialDone: true);
        ActivateProjects("fountain", "workshop");
        game.StartRun();
        // The bonus points from this call are measured first, so the coin's own points can be
        // separated from them.
        Runner.addStumbleBonus(10);

        int bonusPoints = Stats.Points - Stats.PointsBase;
        Assert.True(game.WaitFor(() => Stats.coins > 0f, 20f));
        Assert.Equal(1f, Stats.coins);
        // The test expects 1.5 times the base coin points with these projects active; for example,
        // 10 per coin gives 15, allowing ±1.
        float perCoin = SceneManager.Instance.Balancing.m_PointsPerCoin * 1.5f;
        Assert.InRange(Stats.Points - Stats.PointsBase - bonusPoints, perCoin - 1f, perCoin + 1f);
        Assert.True(SoundPlaying("Coin_"));
        game.Frame();
        Assert.Contains("Coins: Coins: 1", game.Screen());

        // The runner is put onto the next resource pickup on the ground ahead; it is taken in the next frame.
        Collectable special = null;
        // Each frame looks for a non-coin pickup lying low and more than 5 units ahead, for up to
        // 40 seconds.
        Assert.True(game.WaitFor(() => (special = Object.FindObjectsOfType<Collectable>().FirstOrDefault(c => c.type != Collectable.EItemType.COIN
            && c.transform.position.y < 1f && c.transform.position.z > Runner.transform.position.z + 5f)) != null, 40f));
        Runner.transform.position = new Vector3(special.transform.position.x, Runner.transform.position.y, special.transform.position.z);
        game.Frame();
        // One resource pickup must raise the combined total of the three resources to 2.
        Assert.Equal(2f, Stats.tools + Stats.supplies + Stats.decorations);
        Assert.True(SoundPlaying("Tool_") || SoundPlaying("Supply_") || SoundPlaying("Decoration_"));

        // A turned jump volume lays its whole arc, as its straight coins, along its own axis.
        CoinVolume volume = new GameObject("TurnedJump").AddComponent<CoinVolume>();
        volume.m_IsJumpVolume = true;
        volume.m_SpawnCoins = true;
        volume.m_CoinMultiplier = 1f;
        volume.m_Extends = new Vector3(1f, 0f, 30f);
        // A 90° turn about y lays the volume's own z axis along world x, so every coin must keep
        // world z at 0.
        volume.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        List<CoinVolume.CollectableData> coins = new List<CoinVolume.CollectableData>();
        foreach (bool ahead in new[] { true, false })
        {
            // Both curve directions are checked; each must produce at least one coin above height
            // 1.
            volume.m_JumpCurveAhead = ahead;
            volume.GenerateObjects(null, volume.gameObject, ref coins);
            Assert.Contains(coins, c => c.position.y > 1f);
            Assert.All(coins, c => Assert.Equal(0f, c.position.z, 3));
        }
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AnObstacleFlashesCostsTheExtraLifeThenEndsTheRunAfterTheWait()
    {
        GameHost game = TestGame.Start(tutorialDone: true);
        ActivateProjects("horse");
        game.StartRun();
        // The flash image's alpha turns above 0 on a hit, and Screen() then reports it as
        // Flash[flash].
        Image flash = GameManager.Instance.m_CollisionUIReference.m_FlashImage;
        Assert.True(game.WaitFor(() => flash.color.a > 0f, 30f));
        Assert.Contains("Flash[flash]", game.Screen());
        // The first hit is absorbed by the extra life from the horse project, so the run keeps
        // going.
        Assert.Equal(GameManager.GameState.running, GameManager.Instance.gameState);

        Assert.True(game.WaitFor(() => GameManager.Instance.gameState == GameManager.GameState.finished, 40f));
        float hit = Time.time, wait = SceneManager.Instance.Balancing.runFinishedWaitTime;
        Assert.Equal(AppState.Game, game.State);
        // The app stays in the Game state for the whole wait after the run finishes, then switches
        // to GameOver within 0.1 seconds of runFinishedWaitTime.
        Assert.True(game.WaitFor(() => game.State == AppState.GameOver, wait + 1f));
        Assert.InRange(Time.time - hit, wait, wait + 0.1f);
        // Half a second more lets the game-over screen show its title.
        game.Wait(0.5f);
        Assert.Contains("GameOverTitle: Run finished", game.Screen());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void HudShowsDistanceScoreThePauseButtonAndTheBadgeWhenTheBestIsBeaten()
    {
        GameHost game = TestGame.Start(tutorialDone: true);
        Preferences.SetLocalHighscore(300);
        Assert.True(game.WaitFor(() => game.Screen().Contains("buttons: Play"), 5f));
        // The Pause button is not shown in the menu; it appears only once a run is going.
        Assert.DoesNotContain("Pause", game.Screen());
        game.StartRun();
        game.Wait(1.5f);
        string early = game.Screen();
        Assert.Contains("buttons: Pause", early);
        Assert.DoesNotContain("HighscoreBadge", early);

        // The badge appears once points pass the stored best of 300, after one more frame redraws
        // the HUD.
        Assert.True(game.WaitFor(() => Stats.Points > 300, 10f));
        game.Frame();
        string later = game.Screen();
        Assert.Contains("HighscoreBadge[new_highscore]", later);
        // Number reads both HUD values from the early and later dumps, and both must have risen.
        Assert.True(Number(later, "Distance") > Number(early, "Distance"));
        Assert.True(Number(later, "Score") > Number(early, "Score"));
        Assert.True(game.Click("Pause"));
        Assert.Equal(AppState.Pause, game.State);
        Assert.Empty(Engine.Exceptions);
    }
}
