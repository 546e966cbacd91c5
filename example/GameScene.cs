using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Utility;
using VacuumShaders.CurvedWorld;

/// <summary>
/// The "Game" scene: the track generator with its data assets and prefabs, the runner, the camera rig, the
/// entrance, the HUD, the tutorial hints and the collision flash.
/// </summary>
static partial class Scenes
{
    static GameObject s_Coin, s_Segment, s_TutorialSegment;
    static GameObject[] s_Specials;
    static Balancing s_Balancing;
    static SceneDescription s_SceneDescription;

    /// <summary>
    /// Templates that live in no scene: pickups, obstacles, track elements and environment pieces.
    /// </summary>
    static void MakeGamePrefabs()
    {
        using (Engine.BuildPrefabs())
        {
            GameObject sparkle = Build.Object("CoinSparkle");
            sparkle.AddComponent<ParticleSystem>();

            s_Coin = Pickup("Coin", Collectable.EItemType.COIN, sparkle);
            s_Specials = new[]
            {
                Pickup("Tool", Collectable.EItemType.TOOL, null),
                Pickup("Supply", Collectable.EItemType.SUPPLY, null),
                Pickup("Decoration", Collectable.EItemType.DECORATION, null)
            };

            Obstacle barrier = ObstaclePrefab("Barrier", 1, new Vector3(0f, 0.5f, 0f), new Vector3(1.8f, 1f, 1f));
            CoinVolume jumpCoins = Build.Object("JumpCoins", barrier.transform).AddComponent<CoinVolume>();
            jumpCoins.m_SpawnCurve = Build.Constant(0.7f);
            jumpCoins.m_SpawnCoins = true;
            jumpCoins.m_SpecialItemSpawnChance = 10f;
            jumpCoins.m_LinkedVolumes = new CoinVolume[0];
            jumpCoins.m_IsJumpVolume = true;
            jumpCoins.m_CoinMultiplier = 1f;
            jumpCoins.m_Extends = new Vector3(1f, 0f, 10f);
            jumpCoins.showDebug = false;
            Obstacle truck = ObstaclePrefab("Truck", 2, new Vector3(0f, 1.25f, 5f), new Vector3(1.8f, 2.5f, 18f));

            s_Segment = Element("Segment", 0f, false);
            SceneElement connector = Element("Connector", 20f, true).GetComponent<SceneElement>();
            s_TutorialSegment = Element("TutorialSegment", 60f, true);
            Tutorial(s_TutorialSegment.transform, "TutorialLeft", TutorialTrigger.TriggerVal.left, -20f);
            Tutorial(s_TutorialSegment.transform, "TutorialRight", TutorialTrigger.TriggerVal.right, -5f);
            Tutorial(s_TutorialSegment.transform, "TutorialUp", TutorialTrigger.TriggerVal.up, 10f);
            Tutorial(s_TutorialSegment.transform, "TutorialEnd", TutorialTrigger.TriggerVal.end, 25f);

            GameObject house = Scenery("House", new Vector3(4f, 5f, 4f));
            GameObject tree = Scenery("Tree", new Vector3(2f, 6f, 2f));
            GameObject village = Environment("Village", house, tree);
            GameObject forest = Environment("Forest", tree, tree);

            s_SceneDescription = ScriptableObject.CreateInstance<SceneDescription>();
            s_SceneDescription.m_LaneCount = 3;
            s_SceneDescription.m_LineWidth = 2.2f;
            s_SceneDescription.m_CellLength = 10f;
            s_SceneDescription.m_Segments = new[]
            {
                new SceneDescription.Segment { definition = Segment("VillageRoad", 100, village, connector, barrier, truck, 1f), minDistance = 0, maxDistance = 400 },
                new SceneDescription.Segment { definition = Segment("ForestRoad", 150, forest, connector, barrier, truck, 0.5f), minDistance = 300, maxDistance = 0 }
            };
        }

        s_Balancing = ScriptableObject.CreateInstance<Balancing>();
        s_Balancing.speedCurve = Build.Line(0f, 8f, 120f, 16f);
        Build.Set(s_Balancing, "m_CoinInterval", 2f);
        s_Balancing.slowDownOnExtraLife = true;
        s_Balancing.stumbleType = Balancing.StumbleType.once;
        s_Balancing.stumbleSlowDownMultiplier = 0.7f;
        s_Balancing.enableCollisions = true;
        s_Balancing.pitchCurve = Build.Line(8f, 1f, 16f, 1.2f);
        s_Balancing.runFinishedWaitTime = 1.5f;
    }

    static GameObject Pickup(string name, Collectable.EItemType type, GameObject effect)
    {
        GameObject go = Build.Object(name);
        Collectable pickup = go.AddComponent<Collectable>();
        pickup.type = type;
        pickup.scaleOnRemove = Build.Line(0f, 1f, 1f, 0f);
        pickup.removeDuration = 0.3f;
        pickup.m_HighlightTransform = Build.Object("Highlight", go.transform).transform;
        pickup.m_collectEffectPrefab = effect;
        pickup.m_SfxOnCollect = new[] { Build.Clip(name + "_1", 0.2f), Build.Clip(name + "_2", 0.2f) };
        pickup.m_PitchCurve = Build.Line(0f, 1f, 1f, 1.5f);
        Build.Trigger(go, Vector3.zero, Vector3.one);
        FollowTarget follow = go.AddComponent<FollowTarget>();
        follow.offset = Vector3.zero;
        follow.enabled = false;
        return go;
    }

    static Obstacle ObstaclePrefab(string name, int cells, Vector3 center, Vector3 size)
    {
        GameObject go = Build.Object(name);
        Obstacle obstacle = go.AddComponent<Obstacle>();
        obstacle.m_Extends = new IntVector2(1, cells);
        Build.Trigger(Build.Object("Body", go.transform), center, size);
        return obstacle;
    }

    static GameObject Element(string name, float customLength, bool customContent)
    {
        GameObject go = Build.Object(name);
        SceneElement element = go.AddComponent<SceneElement>();
        element.m_CustomLength = customLength;
        element.m_CustomContent = customContent;
        element.obstaclesContainer = Build.Object("Obstacles", go.transform).transform;
        element.collectablesContainer = Build.Object("Collectables", go.transform).transform;
        return go;
    }

    static void Tutorial(Transform element, string name, TutorialTrigger.TriggerVal value, float z)
    {
        GameObject go = Build.Object(name, element, new Vector3(0f, 1f, z));
        go.AddComponent<TutorialTrigger>().triggerValue = value;
        Build.Trigger(go, Vector3.zero, new Vector3(8f, 4f, 3f));
    }

    static GameObject Scenery(string name, Vector3 size)
    {
        GameObject go = Build.Object(name);
        go.AddComponent<MeshRenderer>();
        go.transform.localScale = size;
        return go;
    }

    static GameObject Environment(string name, params GameObject[] sides)
    {
        GameObject go = Build.Object(name);
        GameObject ground = Build.Object("Ground", go.transform);
        ground.AddComponent<MeshRenderer>();
        ground.transform.localScale = new Vector3(20f, 0.1f, 50f);
        go.AddComponent<BoundsMeasure>();
        EnvironmentController environment = go.AddComponent<EnvironmentController>();
        environment.m_EnvironmentPrefabs = sides;
        environment.m_EnvironmentContainer = Build.Object("Sides", go.transform).transform;
        environment.m_Offset = 9f;
        return go;
    }

    static SegmentDefinition Segment(string name, int length, GameObject environment, SceneElement connector, Obstacle barrier, Obstacle truck, float truckWeight)
    {
        SegmentDefinition def = ScriptableObject.CreateInstance<SegmentDefinition>();
        def.name = name;
        def.Length = length;
        def.m_Environments = new[] { environment };
        def.m_CollectableData = new SegmentDefinition.CollectableData { m_SpawnCurve = Build.Constant(2f), m_SpawnCoins = true, m_SpecialItemSpawnChance = 25f };
        def.m_ObstacleDatas = new[]
        {
            new SegmentDefinition.ObstacleData { m_SpawnCurve = Build.Constant(1f), m_ObstaclePrefab = barrier },
            new SegmentDefinition.ObstacleData { m_SpawnCurve = Build.Constant(truckWeight), m_ObstaclePrefab = truck }
        };
        def.m_Connector = connector;
        def.m_Density = Build.Line(0f, 0.25f, 3000f, 0.8f);
        return def;
    }

    static ObjectPool Pool(string name, Transform parent)
    {
        ObjectPool pool = Build.Object(name, parent).AddComponent<ObjectPool>();
        pool.dynamicPool = true;
        pool.poolObjects = new ObjectPool.PoolObject[0];
        return pool;
    }

    static void BuildGame()
    {
        GameObject track = Build.Object("SceneManager");
        SceneManager sceneManager = track.AddComponent<SceneManager>();
        track.AddComponent<SplineController>();
        track.AddComponent<CurvedWorld_Controller>();
        ItemSpawner items = track.GetComponent<ItemSpawner>();
        items.m_CoinPrefab = s_Coin;
        items.m_SpecialPrefabs = s_Specials;
        Transform pools = Build.Object("Pools", track.transform).transform;
        sceneManager.objectPools = new SceneManager.Pools
        {
            exteriors = Pool("Exteriors", pools),
            environments = Pool("Environments", pools),
            sceneElements = Pool("SceneElements", pools),
            sceneObjects = Pool("SceneObjects", pools)
        };
        sceneManager.activeEnvironments = Build.Object("ActiveEnvironments", track.transform).transform;
        sceneManager.activeSceneElements = Build.Object("ActiveSceneElements", track.transform).transform;
        sceneManager.visibilityRange = 80f;
        sceneManager.visibilityOffset = new Vector3(0f, 0f, 20f);
        sceneManager.m_TutorialSegment = s_TutorialSegment;
        sceneManager.m_DefaultSegment = s_Segment;
        Build.Set(sceneManager, "balancing", s_Balancing);
        Build.Set(sceneManager, "sceneDescription", s_SceneDescription);

        GameObject runnerObject = Build.Object("Runner", null, new Vector3(0f, 0f, -16f));
        runnerObject.layer = LayerMask.NameToLayer("Player");
        RunnerController runner = runnerObject.AddComponent<RunnerController>();
        Build.Trigger(runnerObject, new Vector3(0f, 1f, 0f), new Vector3(0.8f, 2f, 0.8f));
        Rigidbody body = runnerObject.AddComponent<Rigidbody>();
        body.isKinematic = true;
        body.useGravity = false;
        runnerObject.AddComponent<Animator>();
        Build.Set(runner, "m_CollectParticle", Build.Object("CollectEffect", runnerObject.transform).AddComponent<ParticleSystem>());
        sceneManager.playableCharacter = runner;

        GameObject rig = Build.Object("CameraRig");
        RunnerCameraFollow follow = rig.AddComponent<RunnerCameraFollow>();
        follow.target = runnerObject.transform;
        follow.offset = new Vector3(0f, 4f, -7f);
        follow.targetAngle = 15f;
        follow.targetFOV = 65f;
        follow.enabled = false;
        GameObject camera = Build.Object("Main Camera", rig.transform);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        Build.Set(runner, "m_CameraFollow", follow);

        GameObject entrance = Build.Object("Entrance", null, new Vector3(0f, 0f, -8f));
        Door[] doors = { EntranceDoor(entrance.transform, "DoorLeft", -1.5f, -2f), EntranceDoor(entrance.transform, "DoorRight", 1.5f, 2f) };
        GameObject scanner = Build.Object("DoorScanner", entrance.transform);
        scanner.AddComponent<DoorProximityScanner>().doors = doors;
        Build.Trigger(scanner, new Vector3(0f, 1f, 0f), new Vector3(8f, 3f, 8f));
        GameObject introEnd = Build.Object("IntroEnd", entrance.transform, new Vector3(0f, 0f, 4f));
        introEnd.AddComponent<IntroEndTrigger>();
        Build.Trigger(introEnd, new Vector3(0f, 1f, 0f), new Vector3(8f, 3f, 1f));

        GameManager game = Build.Object("GameManager").AddComponent<GameManager>();
        game.m_SceneState = AppState.Game;
        game.gameObject.AddComponent<InputController>();
        game.m_NorrinoEntranceReference = entrance;

        RectTransform canvas = Build.Ui("GameCanvas", null, 1080f, 1920f);
        canvas.gameObject.AddComponent<Canvas>();
        Build.Set(game, "m_hudManager", Hud(canvas, game));
        game.m_CollisionUIReference = CollisionFlash(canvas);
        game.tutorialReferences = TutorialHints(canvas);
    }

    static Door EntranceDoor(Transform entrance, string name, float x, float slide)
    {
        GameObject go = Build.Object(name, entrance, new Vector3(x, 0f, 0f));
        go.AddComponent<MeshRenderer>();
        Door door = go.AddComponent<Door>();
        door.m_DoorMode = Door.EDoorMode.SLIDE;
        door.m_SlideDistance = slide;
        door.m_DoorSpeed = 2f;
        door.m_MovementCurve = Build.Line(0f, 0f, 1f, 1f);
        door.m_DoorSoundOpen = Build.Clip("door_open");
        door.m_DoorSoundClose = Build.Clip("door_close");
        return door;
    }

    static HudManager Hud(RectTransform canvas, GameManager game)
    {
        RectTransform root = Build.Ui("HUD", canvas, 1080f, 1920f);
        HudManager hud = root.gameObject.AddComponent<HudManager>();
        RectTransform panel = Build.Ui("HudPanel", root, 1080f, 1920f);
        hud.m_hudCanvasGroup = Build.Group(panel.gameObject);
        hud.distanceText = Build.Label(panel, "Distance", "");
        hud.scoreText = Build.Label(panel, "Score", "");
        hud.m_scoreImageReference = Build.Picture(panel, "ScoreBackground");
        Image badge = Build.Picture(panel, "HighscoreBadge", Build.Sprite("new_highscore"));
        Build.Set(hud, "highscoreImage", badge);
        Build.Set(hud, "m_highscoreParticles", Build.Object("HighscoreParticles", panel).AddComponent<ParticleSystem>());
        Build.Set(hud, "m_highscoreClip", Build.Clip("highscore"));
        Button pause = Build.Button(panel, "Pause", game.PauseGame, null, 1f);
        hud.m_pauseButtonReference = pause;
        hud.m_pauseButtonImageReference = pause.image;

        RectTransform debug = Build.Ui("DebugPanel", panel, 400f, 300f, 200f, -700f, 0f);
        hud.debugPanels = new Transform[] { debug };
        hud.coinsText = Build.Label(debug, "Coins", "");
        hud.toolsText = Build.Label(debug, "Tools", "");
        hud.suppliesText = Build.Label(debug, "Supplies", "");
        hud.decorationsText = Build.Label(debug, "Decorations", "");
        return hud;
    }

    static CollisionUIManager CollisionFlash(RectTransform canvas)
    {
        CollisionUIManager flash = Build.Ui("CollisionFlash", canvas, 1080f, 1920f).gameObject.AddComponent<CollisionUIManager>();
        flash.m_CollisionEmitter = Build.Object("CollisionParticles", flash.transform).AddComponent<ParticleSystem>();
        flash.m_FlashImage = Build.Picture(flash.transform, "Flash", Build.Sprite("flash"), 1080f, 1920f);
        flash.m_FlashImage.color = new Color(1f, 1f, 1f, 0f);
        return flash;
    }

    static TutorialReferences TutorialHints(RectTransform canvas)
    {
        RectTransform root = Build.Ui("TutorialHints", canvas, 1080f, 1920f);
        TutorialReferences hints = root.gameObject.AddComponent<TutorialReferences>();
        hints.scaler = root.gameObject.AddComponent<CanvasScaler>();
        hints.swipeLeft = Hint(root, "SwipeLeft", "Swipe left", MoveElementToPosition.Axis.x, MoveElementToPosition.MoveTo.start);
        hints.swipeRight = Hint(root, "SwipeRight", "Swipe right", MoveElementToPosition.Axis.x, MoveElementToPosition.MoveTo.end);
        hints.swipeUp = Hint(root, "SwipeUp", "Swipe up", MoveElementToPosition.Axis.y, MoveElementToPosition.MoveTo.end);
        return hints;
    }

    static RectTransform Hint(RectTransform parent, string name, string caption, MoveElementToPosition.Axis axis, MoveElementToPosition.MoveTo moveTo)
    {
        RectTransform area = Build.Ui(name, parent, 600f, 600f);
        Build.Label(area, name + "Text", caption);
        Image hand = Build.Picture(area, name + "Hand", Build.Sprite("hand"));
        MoveElementToPosition move = hand.gameObject.AddComponent<MoveElementToPosition>();
        move.axis = axis;
        move.moveTo = moveTo;
        Build.Set(move, "m_image", hand);
        area.gameObject.SetActive(false);
        return area;
    }
}
