/*
 * Register must run first: it fills the static fields with four shared ProjectDefinition assets
 * and six audio clips, makes the game prefabs, and maps each scene name to the builder that fills
 * that scene. BuildBoot then creates the managers that outlive scenes and hands them those shared
 * assets; called before Register, it would pass null clips and Collection would throw on copying a
 * null list. Each scene builder makes a root object with its SceneManagerBase subclass through
 * Manager, then a 1080×1920 canvas and widgets whose callbacks point back to that manager or to a
 * UIManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The boot scene and a builder per scene name that AppStateManager loads, holding what each scene file
/// would hold. Data assets shared by several scenes are made once per start.
/// </summary>
static partial class Scenes
{
    /// <summary>
    /// Shared per start: every ProjectDefinitionCollection gets its own copy of this list, but all
    /// copies hold the same ProjectDefinition objects.
    /// </summary>
    static List<ProjectDefinition> s_Projects;
    static AudioClip[] s_Clips;

    public static void Register()
    {
        // After the bonus effect come intensity, then supplies, tools and decorations cost, e.g.
        // horse costs 25 supplies, 20 tools and 15 decorations.
        s_Projects = new List<ProjectDefinition>
        {
            Project("workshop", ProjectDefinition.BonusEffect.Material, 1f, 3f, 3f, 3f),
            Project("fountain", ProjectDefinition.BonusEffect.Coin, 0.5f, 10f, 10f, 10f),
            Project("horse", ProjectDefinition.BonusEffect.Stumble, 1f, 25f, 20f, 15f),
            Project("bridge", ProjectDefinition.BonusEffect.Acceleration, 0.2f, 40f, 40f, 40f)
        };
        // This array becomes SoundManager's clip list in BuildBoot; HighscoreUIManager plays
        // "Menu/navigation" by the same name.
        s_Clips = new[]
        {
            Build.Clip("Menu/navigation"), Build.Clip("Menu/Swipe_links"), Build.Clip("Menu/Swipe_Rechts"),
            Build.Clip("INTRO01", 90f), Build.Clip("GAMEPLAY01", 120f), Build.Clip("Results&Projects", 90f)
        };
        MakeGamePrefabs();

        // The builders are passed, not called, here; a builder reads s_Projects and s_Clips only
        // when it runs, after Register has set them.
        Engine.RegisterScene("Splashscreen", BuildSplash);
        Engine.RegisterScene("ScreenFade", BuildScreenFade);
        Engine.RegisterScene("MainMenu", BuildMainMenu);
        Engine.RegisterScene("Credits", BuildCredits);
        Engine.RegisterScene("DebugOptions", BuildDebugOptions);
        Engine.RegisterScene("Highscore", BuildHighscore);
        Engine.RegisterScene("Projects", BuildProjects);
        Engine.RegisterScene("Game", BuildGame);
        Engine.RegisterScene("Pause", BuildPause);
        Engine.RegisterScene("GameOver", BuildGameOver);
    }

    static ProjectDefinition Project(string id, ProjectDefinition.BonusEffect effect, float intensity, float supplies, float tools, float decorations)
    {
        // CreateInstance makes the asset in memory; name and projectID are both the id, so
        // "workshop" gets the keys "project_workshop_name" and "project_workshop_bonus".
        ProjectDefinition def = ScriptableObject.CreateInstance<ProjectDefinition>();
        def.name = id;
        def.projectID = id;
        def.projectNameLocaKey = "project_" + id + "_name";
        def.bonusEffektDescriptionLocaKey = "project_" + id + "_bonus";
        def.bonusEffect = effect;
        def.bonusEffectIntensity = intensity;
        def.suppliesCost = supplies;
        def.toolsCost = tools;
        def.decorationsCost = decorations;
        // Only the main images depend on the id, e.g. "bridge" and "bridge_locked"; the bonus
        // icons are the same two sprites for every project.
        def.projectImage = Build.Sprite(id);
        def.projectImageLocked = Build.Sprite(id + "_locked");
        def.bonusIconEnabled = Build.Sprite("bonus_on");
        def.bonusIconDisabled = Build.Sprite("bonus_off");
        def.previewImage = Build.Sprite();
        def.previewImageLocked = Build.Sprite();
        def.largeProjectImage = Build.Sprite();
        return def;
    }

    static ProjectDefinitionCollection Collection(GameObject go)
    {
        ProjectDefinitionCollection collection = go.AddComponent<ProjectDefinitionCollection>();
        // A copied list, so adding or removing entries in one collection leaves s_Projects and the
        // other collections as they are.
        collection.projectDefinitions = new List<ProjectDefinition>(s_Projects);
        return collection;
    }

    /// <summary>
    /// Used by every scene builder in this file except BuildProjects, which adds its manager to its
    /// own root; m_SceneState records which AppState the scene belongs to.
    /// </summary>
    static T Manager<T>(string name, AppState state) where T : SceneManagerBase
    {
        T manager = Build.Object(name).AddComponent<T>();
        manager.m_SceneState = state;
        return manager;
    }

    /// <summary>
    /// Reads s_Clips and calls Collection, so Register has to have run before this.
    /// </summary>
    public static void BuildBoot()
    {
        AppStateManager appStateManager = Build.Object("AppStateManager").AddComponent<AppStateManager>();
        // The fallback camera is a child of AppStateManager's object.
        appStateManager.m_FallbackCamera = Build.Object("FallbackCamera", appStateManager.transform).AddComponent<Camera>();

        // The app begins in SplashScreen, whose builder is registered under "Splashscreen".
        Build.Object("AppManager").AddComponent<AppManager>().startingAppState = AppState.SplashScreen;

        SoundManager sound = Build.Object("SoundManager").AddComponent<SoundManager>();
        AudioSource music = Build.Object("Music", sound.transform).AddComponent<AudioSource>();
        AudioPool pool = Build.Object("AudioPool", sound.transform).AddComponent<AudioPool>();
        // Private fields of AudioPool and SoundManager are filled by name, the same way as the
        // scene components.
        Build.Set(pool, "m_timeToLive", 5f);
        Build.Set(sound, "m_AudioClips", s_Clips);
        Build.Set(sound, "m_AudioPool", pool);
        Build.Set(sound, "m_BackgroundAudioSource", music);

        Build.Object("HighscoreManager").AddComponent<HighscoreManager>();

        GameObject projects = Build.Object("ProjectManager");
        // ProjectManager and its ProjectDefinitionCollection sit on the same object, and the
        // collection holds its own copy of s_Projects.
        projects.AddComponent<ProjectManager>().m_projectDefinitions = Collection(projects);
    }

    static void BuildSplash()
    {
        SplashScreenManager splash = Manager<SplashScreenManager>("Splashscreen", AppState.SplashScreen);
        Build.Label(Build.Ui("Canvas", splash.transform, 1080f, 1920f), "SplashTitle", "Loading...");
    }

    /// <summary>
    /// The overlay that covers scene changes; it starts clear.
    /// </summary>
    static void BuildScreenFade()
    {
        ScreenFadeManager fade = Manager<ScreenFadeManager>("ScreenFade", AppState.ScreenFade);
        RectTransform canvas = Build.Ui("FadeCanvas", fade.transform, 1080f, 1920f);
        Image overlay = Build.Picture(canvas, "FadeOverlay", Build.Sprite("fade"), 1080f, 1920f);
        overlay.color = Color.black;
        // Alpha starts at 0, which makes the black overlay invisible.
        fade.canvasGroup = Build.Group(canvas.gameObject, 0f, false);
        // Not blocking raycasts keeps the full-screen overlay from swallowing taps while it is
        // clear.
        fade.canvasGroup.blocksRaycasts = false;
    }

    static void BuildMainMenu()
    {
        MainMenuManager menu = Manager<MainMenuManager>("MainMenu", AppState.MainMenu);
        UIManager ui = menu.gameObject.AddComponent<UIManager>();
        // The main menu gets a separate collection copy over the same shared definitions.
        menu.projectDefinitionCollection = Collection(menu.gameObject);
        menu.animationDelay = 0.05f;

        RectTransform canvas = Build.Ui("MenuCanvas", menu.transform, 1080f, 1920f);
        ui.canvas = canvas.gameObject.AddComponent<Canvas>();
        menu.canvasGroup = Build.Group(canvas.gameObject, 1f, false);

        RectTransform logo = Build.Picture(canvas, "Logo", Build.Sprite(), 600f, 300f).rectTransform;
        // The logo is listed for scale animation, and the two side panels for x animation further
        // down.
        menu.scaleAnimationTransforms = new List<RectTransform> { logo };

        RectTransform left = Build.Ui("MenuPanel", canvas, 400f, 600f, 240f, 0f, 0f);
        menu.m_menuPanel = left.gameObject.AddComponent<VerticalLayoutGroup>();
        Build.Button(left, "Play", ui.OnPlayClick, "Play");
        Button projects = Build.Button(left, "Projects", ui.OnProjectsClick, "Projects");
        menu.m_projectsButton = projects.gameObject;
        // The new-project hint is a child of the Projects button.
        menu.projectHint = Build.Picture(projects.transform, "ProjectHint", Build.Sprite("new_project"));
        Build.Button(left, "Credits", ui.OnCreditsClick, "Credits");

        RectTransform right = Build.Ui("SoundPanel", canvas, 300f, 300f, -200f, 0f, 1f);
        // Toggle returns the ButtonStateHandler that the menu keeps for music and sound, with the
        // menu's click handler attached.
        menu.m_musicButtonStateHandler = Build.Toggle(right, "Music", menu.OnMusicClicked);
        menu.m_sfxButtonStateHandler = Build.Toggle(right, "Sfx", menu.OnSfxClicked);
        menu.xAnimationTransforms = new List<RectTransform> { left, right };

        RectTransform highscore = Build.Ui("HighscorePanel", canvas, 400f, 120f, 0f, 700f);
        menu.m_highscoreCanvasGroup = Build.Group(highscore.gameObject);
        Button highscoreButton = Build.Button(highscore, "Highscore", menu.OnHighScoreClicked);
        Build.Label(highscoreButton.transform, "HighscoreLabel", "Highscore");
        Build.Set(menu, "m_highscoreButton", highscoreButton);
        // The highscore value label starts empty; the menu fills it through this field.
        Build.Set(menu, "m_highscoreText", Build.Label(highscoreButton.transform, "HighscoreValue", ""));

        RectTransform debugMenu = Build.Ui("DebugMenu", canvas, 200f, 100f, 0f, -800f);
        // The debug button lives in its own container object, which DevbuildUtils holds as
        // m_debugMenuContainer.
        debugMenu.gameObject.AddComponent<DevbuildUtils>().m_debugMenuContainer = debugMenu.gameObject;
        Build.Button(debugMenu, "Debug", t => menu.OnDebugButtonClicked(), "Debug");
    }

    static void BuildCredits()
    {
        CreditsManager credits = Manager<CreditsManager>("Credits", AppState.Credits);
        UIManager ui = credits.gameObject.AddComponent<UIManager>();
        RectTransform canvas = Build.Ui("CreditsCanvas", credits.transform, 1080f, 1920f);
        ui.canvas = canvas.gameObject.AddComponent<Canvas>();
        credits.canvasGroup = Build.Group(canvas.gameObject);
        credits.projectsTitlePanel = Build.Ui("TitlePanel", canvas, 800f, 150f, 0f, 800f);
        Build.Label(credits.projectsTitlePanel, "CreditsTitle", "Credits");
        Build.Label(canvas, "CreditsText", "Programming, art, music and sound: the game's team");
        // Credits reuses the projectsTitlePanel and backArrow fields for its own title and back
        // button.
        credits.backArrow = (RectTransform)Build.Button(canvas, "Back", ui.OnBackClick, null, 0f).transform;
    }

    static void BuildDebugOptions()
    {
        UIDebugManager debug = Manager<UIDebugManager>("DebugOptions", AppState.DebugOptions);
        RectTransform canvas = Build.Ui("DebugCanvas", debug.transform, 1080f, 1920f);
        canvas.gameObject.AddComponent<Canvas>();
        Build.Label(canvas, "DebugTitle", "Debug options");
        Build.Button(canvas, "SetTools", t => debug.OnSetToolsClicked(), "Tools = 100");
        Build.Button(canvas, "SetSupplies", t => debug.OnSetSuppliesClicked(), "Supplies = 100");
        Build.Button(canvas, "SetDecorations", t => debug.OnSetDecorClicked(), "Decorations = 100");
        Build.Button(canvas, "ClearData", t => debug.OnClearDataClicked(), "Clear data");
        Build.Button(canvas, "EnableHighscore", t => debug.OnActivateHighScoreClicked(), "Enable online highscore");
        Build.Button(canvas, "Back", t => debug.OnBackClicked(), null, 0f);
    }

    static void BuildHighscore()
    {
        HighscoreUIManager highscore = Manager<HighscoreUIManager>("Highscore", AppState.Highscore);
        RectTransform canvas = Build.Ui("HighscoreCanvas", highscore.transform, 1080f, 1920f);
        canvas.gameObject.AddComponent<Canvas>();
        Build.Label(canvas, "HighscoreTitle", "Highscores");
        // Five rows at y = 500 − 140·i, i.e. 500, 360, 220, 80 and −60; 120-high rows on a 140
        // step leave a 20 gap between them. HighscoreUIManager shows at most this many scores and
        // trims the rest.
        UIHighscoreElement[] rows = new UIHighscoreElement[5];
        for (int i = 0; i < rows.Length; i++)
        {
            RectTransform row = Build.Ui("Row" + (i + 1), canvas, 900f, 120f, 0f, 500f - i * 140f);
            rows[i] = row.gameObject.AddComponent<UIHighscoreElement>();
            Build.Set(rows[i], "m_Background", row.gameObject.AddComponent<Image>());
            Build.Set(rows[i], "m_RankText", Build.Label(row, "Rank" + (i + 1), ""));
            Build.Set(rows[i], "m_NameText", Build.Label(row, "Name" + (i + 1), ""));
            Build.Set(rows[i], "m_ScoreText", Build.Label(row, "Score" + (i + 1), ""));
            Build.Set(rows[i], "m_AccountImage", Build.Picture(row, "Account" + (i + 1)));
        }
        // m_HighscoreElements is private on HighscoreUIManager, so it is set by name.
        Build.Set(highscore, "m_HighscoreElements", rows);
        // Wired straight to OnBackClicked, which takes the clicked RectTransform to punch its
        // scale before returning to the main menu.
        Build.Button(canvas, "Back", highscore.OnBackClicked, null, 0f);
    }
}
