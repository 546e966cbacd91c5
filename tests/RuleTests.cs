/*
 * Checks the rules the screens rely on, mostly by calling managers and value types directly rather
 * than clicking. Project tests seed stored project states and totals through TestGame, then read
 * build states, bonuses and active lists from ProjectManager. The sound, highscore and runner
 * tests act on the singletons of a started game. The remaining tests exercise
 * AppStateFlowEvaluator, ResourcesVO, SceneDescription, SceneElement, JumpCurve and GameStatsVO,
 * some of them without starting a game. Most tests that start a game end by requiring that
 * Engine.Exceptions stayed empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the jobs rest on: project states and bonuses, sound mutes, highscores, the runner's
/// lanes, jumps and hits, and the first commit's flow, resource, track and score rules.
/// </summary>
public class RuleTests
{
    static ProjectDefinition Definition(string id)
    {
        // First throws when no definition has that id, so a renamed project fails right here.
        return ProjectManager.Instance.ProjectDefinitionCollection.projectDefinitions.First(d => d.projectID == id);
    }

    //=============================================================================
    // ProjectManager

    [Fact]
    public void ProjectBuildStateFollowsStoredStateAndEveryCostComponent()
    {
        GameHost game = TestGame.Start();
        // One frame lets the managers run their start-up before their state is read.
        game.Frame();
        ProjectManager projects = ProjectManager.Instance;
        ProjectDefinition fountain = Definition("fountain");

        // With nothing stored and the totals a fresh start leaves, the fountain is neither bought
        // nor buildable.
        Assert.False(projects.checkIfprojectIsBought("fountain"));
        Assert.Equal(ProjectManager.ProjectBuildState.NOT_ENOUGH_RESOURCES, projects.CheckIfProjectCanBeBuild(fountain));

        // Cost 10/10/10: plenty of two resources does not make up for the third.
        TestGame.SetTotals(100f, 100f, 9f);
        Assert.Equal(ProjectManager.ProjectBuildState.NOT_ENOUGH_RESOURCES, projects.CheckIfProjectCanBeBuild(fountain));
        TestGame.SetTotals(10f, 10f, 10f);
        Assert.Equal(ProjectManager.ProjectBuildState.BUILDABLE, projects.CheckIfProjectCanBeBuild(fountain));

        // Stored bought but switched off: still built, not active.
        TestGame.StoreProject("fountain", true, false);
        Assert.True(projects.checkIfprojectIsBought("fountain"));
        Assert.False(projects.CheckIfprojectIsActive("fountain"));
        Assert.Equal(ProjectManager.ProjectBuildState.ALREADY_BUILD, projects.CheckIfProjectCanBeBuild(fountain));
        TestGame.SetTotals(0f, 0f, 0f);
        // Once bought, the fountain stays ALREADY_BUILD even with no resources at all, so the
        // stored state outranks the cost check.
        Assert.Equal(ProjectManager.ProjectBuildState.ALREADY_BUILD, projects.CheckIfProjectCanBeBuild(fountain));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void BonusesSumOnlyBoughtAndActiveProjects()
    {
        GameHost game = TestGame.Start();
        TestGame.StoreProject("workshop", true, true);   // Material 1
        TestGame.StoreProject("fountain", true, false);  // Coin 0.5, switched off
        TestGame.StoreProject("horse", false, true);     // Stumble 1, never bought
        game.Frame();

        // ProjectManager.Start built the bonuses from what was stored before it.
        ProjectManager projects = ProjectManager.Instance;
        Assert.Equal(1f, projects.GetEffectBonus(ProjectDefinition.BonusEffect.Material));
        Assert.Equal(0f, projects.GetEffectBonus(ProjectDefinition.BonusEffect.Coin));
        Assert.Equal(0f, projects.GetEffectBonus(ProjectDefinition.BonusEffect.Stumble));
        // Only the workshop is listed: the fountain is switched off and the horse was never
        // bought.
        Assert.Equal(new[] { "workshop" }, projects.GetActiveProjects());

        // A second project of the same effect adds up; switching one off takes it out again.
        ProjectDefinition extra = ScriptableObject.CreateInstance<ProjectDefinition>();
        extra.projectID = "mill";
        extra.bonusEffect = ProjectDefinition.BonusEffect.Material;
        extra.bonusEffectIntensity = 0.5f;
        projects.ProjectDefinitionCollection.projectDefinitions.Add(extra);
        TestGame.StoreProject("mill", true, true);
        // The bridge, stored as bought and active, adds an Acceleration bonus of 0.2.
        TestGame.StoreProject("bridge", true, true);
        projects.GenerateBonusEffectDictionary();
        // Material sums the workshop's 1 and the mill's 0.5 to 1.5.
        Assert.Equal(1.5f, projects.GetEffectBonus(ProjectDefinition.BonusEffect.Material));
        Assert.Equal(0.2f, projects.GetEffectBonus(ProjectDefinition.BonusEffect.Acceleration));
        // The expected order is that of the definition list, not the storing order: the mill was
        // stored before the bridge yet comes last, being appended to the list.
        Assert.Equal(new[] { "workshop", "bridge", "mill" }, projects.GetActiveProjects());

        TestGame.StoreProject("workshop", true, false);
        projects.GenerateBonusEffectDictionary();
        // With the workshop off, only the mill's 0.5 of Material remains.
        Assert.Equal(0.5f, projects.GetEffectBonus(ProjectDefinition.BonusEffect.Material));
        Assert.Equal(new[] { "bridge", "mill" }, projects.GetActiveProjects());
        Assert.Empty(Engine.Exceptions);
    }

    //=============================================================================
    // SoundManager

    [Fact]
    public void MuteTogglesPersistAndSilenceEffects()
    {
        // A temporary prefs file lets the second start read what the first one saved. The finally
        // block deletes it either way.
        string prefs = Path.GetTempFileName();
        try
        {
            GameHost game = TestGame.Start(prefs: prefs);
            game.Frame();
            SoundManager sound = SoundManager.Instance;
            // A known clip returns a source, and an unknown name returns null.
            Assert.NotNull(sound.PlaySound("Menu/navigation"));
            Assert.Null(sound.PlaySound("no such clip"));

            // Each toggle flips one mute. With both set, music is muted and effects return null
            // instead of playing.
            sound.ToggleBackgroundMute();
            sound.ToggleSfxMute();
            Assert.True(sound.BackgroundAudioSource.mute);
            Assert.Null(sound.PlaySound("Menu/navigation"));

            // A new start with the same prefs file comes up muted.
            game = TestGame.Start(prefs: prefs);
            game.Frame();
            sound = SoundManager.Instance;
            Assert.False(sound.IsMusicEnabled);
            Assert.False(sound.IsSfxEnabled);
            Assert.True(sound.BackgroundAudioSource.mute);
            Assert.Null(sound.PlaySound("Menu/navigation"));

            // Toggling once more unmutes both, and the clip plays again.
            sound.ToggleBackgroundMute();
            sound.ToggleSfxMute();
            Assert.False(sound.BackgroundAudioSource.mute);
            Assert.NotNull(sound.PlaySound("Menu/navigation"));
            Assert.Empty(Engine.Exceptions);
        }
        finally
        {
            File.Delete(prefs);
        }
    }

    //=============================================================================
    // HighscoreManager

    static long[] Leaderboard()
    {
        // Collects the reported values. If the callback did not run before LoadHighscores
        // returned, this would return null.
        long[] values = null;
        HighscoreManager.Instance.LoadHighscores(scores => values = scores.Select(s => s.value).ToArray());
        return values;
    }

    [Fact]
    public void OnlyAHigherScoreIsStoredAndReported()
    {
        GameHost game = TestGame.Start();
        Assert.True(game.WaitFor(() => game.State == AppState.MainMenu, 5f));
        HighscoreManager highscores = HighscoreManager.Instance;
        Assert.True(highscores.OnlineFeaturesEnabled);

        // The first score, with online features on, is stored and becomes the board's only entry.
        highscores.SetNewHighScore(500);
        Assert.Equal(500, Preferences.GetLocalHighScore());
        Assert.Equal(new long[] { 500 }, Leaderboard());

        // Lower than the stored best: neither stored nor reported (the board would keep 700).
        Preferences.SetLocalHighscore(1000);
        highscores.SetNewHighScore(700);
        // An equal score is refused as well: only a strictly higher value replaces the stored
        // best.
        highscores.SetNewHighScore(1000);
        Assert.Equal(1000, Preferences.GetLocalHighScore());
        Assert.Equal(new long[] { 500 }, Leaderboard());

        // Offline a higher score is kept locally only.
        highscores.OnlineFeaturesEnabled = false;
        highscores.SetNewHighScore(2000);
        Assert.Equal(2000, Preferences.GetLocalHighScore());
        // Offline, the board keeps its 500 while the local best moves to 2000.
        Assert.Equal(new long[] { 500 }, Leaderboard());
        Assert.Empty(Engine.Exceptions);
    }

    //=============================================================================
    // RunnerController

    static GameHost StartRun()
    {
        GameHost game = TestGame.Start(tutorialDone: true);
        game.StartRun();
        return game;
    }

    [Fact]
    public void LanesClampAtBothEdgesAndAJumpLands()
    {
        GameHost game = StartRun();
        // Collisions are off, so no obstacle can end the run during the lane and jump checks.
        SceneManager.Instance.Balancing.enableCollisions = false;
        Transform runner = SceneManager.Instance.playableCharacter.transform;
        SceneDescription track = SceneManager.Instance.SceneDescription;

        // Three swipes left from the middle lane stop at lane 0 rather than going past it.
        for (int i = 0; i < 3; i++)
            game.Swipe(InputController.SwipeDirection.left);
        game.Wait(1f);
        Assert.Equal(track.GetLaneOffset(0).x, runner.position.x, 3);

        for (int i = 0; i < 3; i++)
            game.Swipe(InputController.SwipeDirection.right);
        game.Wait(0.5f);
        Assert.Equal(track.GetLaneOffset(2).x, runner.position.x, 3);
        // Back one from the right edge: a clamped lane is not counted past the edge.
        game.Swipe(InputController.SwipeDirection.left);
        game.Wait(0.5f);
        Assert.Equal(track.GetLaneOffset(1).x, runner.position.x, 3);

        float ground = runner.position.y;
        float apex = ground;
        // The jump begins with the swipe itself: the runner is already above the ground before any
        // frame is waited.
        game.Swipe(InputController.SwipeDirection.up);
        Assert.True(runner.position.y > ground);
        // The lambda records the highest y on each check until the runner is back at ground
        // height, within three seconds.
        Assert.True(game.WaitFor(() =>
        {
            apex = Math.Max(apex, runner.position.y);
            return runner.position.y <= ground;
        }, 3f));
        // Landing puts the runner back exactly at its starting height, so an exact comparison
        // holds.
        Assert.Equal(ground, runner.position.y);
        // The apex must reach at least 1.4 and stay no higher than JumpHeight, plus a thousandth
        // for float error.
        Assert.InRange(apex - ground, 1.4f, SceneManager.Instance.playableCharacter.JumpHeight + 0.001f);
        Assert.True(runner.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Grounded"));
        Assert.Equal(GameManager.GameState.running, GameManager.Instance.gameState);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// Puts the runner onto the next active obstacle a few metres ahead; the trigger fires in the
    /// next frame. Returns at once if the run has ended meanwhile.
    /// </summary>
    static void RunIntoObstacle(GameHost game)
    {
        Transform runner = SceneManager.Instance.playableCharacter.transform;
        Collider target = null;
        Assert.True(game.WaitFor(() =>
        {
            // A finished run ends the search at once, leaving target null so the method returns
            // without moving the runner.
            if (GameManager.Instance.gameState == GameManager.GameState.finished)
                return true;
            foreach (Obstacle obstacle in UnityEngine.Object.FindObjectsOfType<Obstacle>())
                foreach (Collider c in obstacle.GetComponentsInChildren<Collider>())
                {
                    float dz = c.transform.position.z - runner.position.z;
                    // Only enabled colliders strictly between 0 and 10 units ahead along z count,
                    // so obstacles already passed are skipped.
                    if (c.enabled && dz > 0f && dz < 10f)
                    {
                        target = c;
                        return true;
                    }
                }
            return false;
        }, 30f), "no obstacle came near");
        if (target == null)
            return;
        // The runner takes the collider's x and z but keeps its own height, so the trigger
        // overlaps it in the next frame.
        runner.position = new Vector3(target.transform.position.x, runner.position.y, target.transform.position.z);
        game.Frame();
    }

    [Fact]
    public void AnExtraLifeIsUsedBeforeAHitEndsTheRunAfterTheWaitTime()
    {
        GameHost game = StartRun();
        RunnerController runner = SceneManager.Instance.playableCharacter;
        // One stumble bonus is expected to absorb exactly one hit.
        runner.addStumbleBonus(1);

        RunIntoObstacle(game);
        // After the first hit the run keeps going and the Stumble animation plays.
        Assert.Equal(GameManager.GameState.running, GameManager.Instance.gameState);
        Assert.True(runner.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Stumble"));

        RunIntoObstacle(game);
        // The second hit finishes the run. The app state stays Game until runFinishedWaitTime has
        // passed, checked 0.1 s before that time and within 0.2 s of it.
        Assert.Equal(GameManager.GameState.finished, GameManager.Instance.gameState);
        float wait = SceneManager.Instance.Balancing.runFinishedWaitTime;
        game.Wait(wait - 0.1f);
        Assert.Equal(AppState.Game, game.State);
        Assert.True(game.WaitFor(() => game.State == AppState.GameOver, 0.2f));
        Assert.Empty(Engine.Exceptions);
    }

    //=============================================================================
    // SceneManager

    [Fact]
    public void APoolThatGivesNothingStopsTheTrackGrowingNotTheFrames()
    {
        GameHost game = StartRun();
        SceneManager track = SceneManager.Instance;
        track.Balancing.enableCollisions = false;
        // An empty pool for both exteriors and scene elements means every spawn request yields
        // nothing.
        ObjectPool empty = new GameObject("EmptyPool").AddComponent<ObjectPool>();
        empty.poolObjects = new ObjectPool.PoolObject[0];
        track.objectPools.exteriors = empty;
        track.objectPools.sceneElements = empty;

        // Wait runs on a worker task with a 60-second limit, so a track builder that loops forever
        // fails the test instead of hanging it. After five seconds of game time the run must still
        // be running.
        Assert.True(Task.Run(() => game.Wait(5f)).Wait(TimeSpan.FromSeconds(60)), "the track builder never ended its frame");
        Assert.Equal(GameManager.GameState.running, GameManager.Instance.gameState);
        Assert.Empty(Engine.Exceptions);
    }

    //=============================================================================
    // First commit: flow, resources, track, jump arcs, points

    [Fact]
    public void FlowEvaluatorAllowsOnlyTheListedMoves()
    {
        // Each key lists its only allowed targets. A state missing from this table allows every
        // move.
        var allowed = new Dictionary<AppState, AppState[]>
        {
            { AppState.none, new[] { AppState.MainMenu, AppState.Game, AppState.SplashScreen } },
            { AppState.SplashScreen, new[] { AppState.MainMenu } },
            { AppState.MainMenu, new[] { AppState.Credits, AppState.Projects, AppState.Game, AppState.DebugOptions, AppState.Highscore } },
            { AppState.Credits, new[] { AppState.MainMenu } },
            { AppState.Projects, new[] { AppState.MainMenu } },
            { AppState.Game, new[] { AppState.Pause, AppState.GameOver } },
            { AppState.Pause, new[] { AppState.Game, AppState.MainMenu } },
            { AppState.GameOver, new[] { AppState.MainMenu, AppState.Game } },
            { AppState.DebugOptions, new[] { AppState.MainMenu } },
        };
        // Every pair of AppState values is checked, and the failure message names the move that
        // went wrong.
        foreach (AppState from in Enum.GetValues(typeof(AppState)))
            foreach (AppState to in Enum.GetValues(typeof(AppState)))
            {
                // States without a rule (Highscore, ScreenFade) allow every move.
                bool expected = !allowed.ContainsKey(from) || allowed[from].Contains(to);
                Assert.True(expected == AppStateFlowEvaluator.EvaluateStateChange(from, to), from + " -> " + to);
            }
    }

    [Fact]
    public void ResourcesCompareEveryComponentAndGateAvailability()
    {
        ResourcesVO a = new ResourcesVO(5f, 1f, 1f);
        ResourcesVO b = new ResourcesVO(1f, 5f, 1f);
        // Neither a nor b is larger in every component, so none of >=, <= and < holds between
        // them: the operators compare component by component, not by total.
        Assert.False(a >= b);
        Assert.False(a <= b);
        Assert.False(a < b);
        Assert.True(new ResourcesVO(2f, 2f, 2f) > new ResourcesVO(1f, 1f, 1f));
        // Equality satisfies >=.
        Assert.True(a >= new ResourcesVO(5f, 1f, 1f));
        // The > operator needs every component strictly larger, and the third components here are
        // equal (1 and 1).
        Assert.False(a > new ResourcesVO(4f, 0f, 1f));

        TestGame.Start();
        ProjectDefinition def = ScriptableObject.CreateInstance<ProjectDefinition>();
        def.projectID = "shed";
        def.suppliesCost = 10f;
        def.toolsCost = 5f;
        def.decorationsCost = 0f;
        // 4 is one short of the tools cost of 5. Raising it to 5 makes the shed available even
        // with only 3 of the third resource, whose cost is 0.
        TestGame.SetTotals(12f, 4f, 30f);
        Assert.False(def.IsAvailable);
        TestGame.SetTotals(12f, 5f, 3f);
        Assert.True(def.IsAvailable);
        TestGame.StoreProject("shed", true, true);
        // Once stored as bought, the shed is no longer available, whatever the totals.
        Assert.False(def.IsAvailable);
    }

    static SceneDescription.Segment Window(string name, int min, int max)
    {
        SegmentDefinition def = ScriptableObject.CreateInstance<SegmentDefinition>();
        def.name = name;
        return new SceneDescription.Segment { definition = def, minDistance = min, maxDistance = max };
    }

    static string[] Picks(SceneDescription track, float distance)
    {
        // Forty calls gather every name the random pick returns at that distance, sorted and
        // without duplicates, so the assertions see the set of candidates rather than a single
        // draw.
        return Enumerable.Range(0, 40).Select(i => track.SegmentDefinitionFor(distance).name).Distinct().OrderBy(n => n).ToArray();
    }

    [Fact]
    public void SegmentsArePickedInsideTheirDistanceWindowAndLanesCentre()
    {
        SceneDescription track = ScriptableObject.CreateInstance<SceneDescription>();
        // The windows include both ends (A and B at 100, B and C at 200), and B's maxDistance of 0
        // is expected to leave its window open, so B still comes at 150 and at 1000.
        track.m_Segments = new[] { Window("A", 0, 100), Window("B", 50, 0), Window("C", 200, 300) };

        Assert.Equal(new[] { "A" }, Picks(track, 20f));
        Assert.Equal(new[] { "A", "B" }, Picks(track, 100f));
        Assert.Equal(new[] { "B" }, Picks(track, 150f));
        Assert.Equal(new[] { "B", "C" }, Picks(track, 200f));
        Assert.Equal(new[] { "B" }, Picks(track, 1000f));

        track.m_Segments = new[] { Window("C", 200, 300) };
        // No window covers 10, so the pick throws.
        Assert.Throws<ArgumentOutOfRangeException>(() => track.SegmentDefinitionFor(10f));

        track.m_LaneCount = 3;
        track.m_LineWidth = 2f;
        // Lanes are centred on zero as (lane - (count - 1) / 2) * width: three lanes of width 2
        // give -2, 0 and 2, and four lanes of width 1 give -1.5 to 1.5.
        Assert.Equal(new[] { -2f, 0f, 2f }, new[] { 0, 1, 2 }.Select(l => track.GetLaneOffset(l).x));
        track.m_LaneCount = 4;
        track.m_LineWidth = 1f;
        Assert.Equal(new[] { -1.5f, -0.5f, 0.5f, 1.5f }, new[] { 0, 1, 2, 3 }.Select(l => track.GetLaneOffset(l).x));

        // An obstacle longer than the cells left is neither weighed nor picked: only the collectable comes.
        new GameHost();
        Obstacle truck = new GameObject("Truck").AddComponent<Obstacle>();
        truck.m_Extends = new IntVector2(1, 3);
        SegmentDefinition cells = ScriptableObject.CreateInstance<SegmentDefinition>();
        cells.m_ObstacleDatas = new[] { new SegmentDefinition.ObstacleData { m_SpawnCurve = Build.Constant(5f), m_ObstaclePrefab = truck } };
        cells.m_CollectableData = new SegmentDefinition.CollectableData { m_SpawnCurve = Build.Constant(1f) };
        SceneElement element = new GameObject("Element").AddComponent<SceneElement>();
        // Twenty evaluations all give COLLECTABLE, even though the obstacle's constant weight of 5
        // is larger than the collectable's 1.
        Assert.All(Enumerable.Range(0, 20), i => Assert.Equal(CellContent.ECellContentType.COLLECTABLE, element.EvaluateCellContentType(cells, 0f, 2f)));
    }

    [Fact]
    public void JumpCurveIsCentredOnItsApexWithAnEvenPointCount()
    {
        TestGame.Start();
        float g = -Physics.gravity.y;
        // The expected values follow projectile motion: the launch speed for height 2 is
        // sqrt(2*2*g), and the first constructor value times the time in the air, 2*v0/g, gives
        // the reach. With g = 9.81 that is v0 ≈ 6.26 and reach ≈ 12.77.
        float v0 = Mathf.Sqrt(2f * 2f * g);
        float reach = 10f * 2f * v0 / g;
        JumpCurve curve = new JumpCurve(10f, 2f);
        // curveOffset is half the reach, which is where the apex lies.
        Assert.Equal(reach / 2f, curve.curveOffset, 3);
        // curveLength is at least the reach and may exceed it by up to 4.
        Assert.InRange(curve.curveLength, reach, reach + 4f);

        // Five steps are rounded up to six, so the middle point is the apex at z = 0.
        Vector3[] points = new Vector3[0];
        curve.GeneratePoints(reach / 5f, 1f, ref points);
        // Six steps give seven points running from -reach/2 to +reach/2, with the apex at height 2
        // at index 3 and the last point back on the ground.
        Assert.Equal(7, points.Length);
        Assert.Equal(0f, points[3].z, 3);
        Assert.Equal(2f, points[3].y, 3);
        Assert.Equal(-reach / 2f, points[0].z, 3);
        Assert.Equal(reach / 2f, points[6].z, 3);
        Assert.Equal(0f, points[6].y, 3);

        // A zero interval leaves the array as it was.
        Vector3[] before = points;
        curve.GeneratePoints(0f, 1f, ref points);
        Assert.Same(before, points);
    }

    [Fact]
    public void PointsTruncateAndTotalOnlySkipsTheBase()
    {
        GameStatsVO stats = new GameStatsVO();
        // Fractions accumulate before truncation: three additions of 0.4 make 1.2, which gives 1
        // point, and the base follows the same sum.
        stats.AddPoints(0.4f);
        stats.AddPoints(0.4f);
        stats.AddPoints(0.4f);
        Assert.Equal(1, stats.Points);
        Assert.Equal(1, stats.PointsBase);

        // Passing true adds the 5 to Points only. Points then hold 1.2 + 5 + 0.9 = 7.1, truncated
        // to 7, while the base holds 1.2 + 0.9 = 2.1, truncated to 2.
        stats.AddPoints(5f, true);
        stats.AddPoints(0.9f);
        Assert.Equal(7, stats.Points);
        Assert.Equal(2, stats.PointsBase);

        stats.Reset();
        // After Reset, truncation goes toward zero, so -2.7 gives -2, not -3.
        stats.AddPoints(-2.7f);
        Assert.Equal(-2, stats.Points);
    }
}
