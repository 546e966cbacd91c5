using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "Pause" and "GameOver" overlays, and the resource displays they share with "Projects".
/// </summary>
static partial class Scenes
{
    static readonly string[] s_Resources = { "Tools", "Supplies", "Decorations" };

    static void BuildPause()
    {
        PauseUiManager pause = Manager<PauseUiManager>("Pause", AppState.Pause);
        Build.Set(pause, "m_countdownStepDuration", 0.5f);
        RectTransform canvas = Build.Ui("PauseCanvas", pause.transform, 1080f, 1920f);
        pause.m_pauseCanvas = canvas.gameObject.AddComponent<Canvas>();
        pause.canvasGroup = Build.Group(canvas.gameObject, 1f, false);

        RectTransform panel = Build.Ui("PausePanel", canvas, 1080f, 1920f);
        pause.m_pausePanel = panel.gameObject;
        pause.m_pauseContainer = panel;
        Build.Label(panel, "PauseTitle", "Paused");

        RectTransform stats = Build.Ui("Stats", panel, 800f, 300f, 0f, 500f);
        pause.m_statsContainer = stats.gameObject;
        Build.Label(stats, "PointsLabel", "Points");
        pause.m_PointValueText = Build.Label(stats, "PointsValue", "");
        Build.Label(stats, "CoinsLabel", "Coins");
        pause.m_CoinValueText = Build.Label(stats, "CoinsValue", "");

        RectTransform grid = Build.Ui("ResourceGrid", panel, 900f, 600f);
        pause.m_gridContainer = grid.gameObject;
        grid.gameObject.AddComponent<UiGridController>();
        for (int i = 0; i < s_Resources.Length; i++)
            GridRow(grid, s_Resources[i], (UiGridScrollView.MaterialType)i);

        Build.Button(panel, "Resume", pause.OnResumeClicked, "Resume");
        pause.m_musicButtonStateHandler = Build.Toggle(panel, "Music", pause.OnMuteBackgroundClicked);
        pause.m_sfxButtonStateHandler = Build.Toggle(panel, "Sfx", pause.OnMuteSfxClicked);
        Build.Button(panel, "FinishRun", pause.OnFinishRunClicked, "Finish run");

        pause.m_countDownContainerRect = Build.Ui("Countdown", canvas, 400f, 400f);
        pause.m_countdownImage = Build.Picture(pause.m_countDownContainerRect, "CountdownImage");
        pause.m_countdownSprites = new[] { Build.Sprite("1"), Build.Sprite("2"), Build.Sprite("3") };
    }

    /// <summary>
    /// One resource as a row of five slots of ten units each.
    /// </summary>
    static void GridRow(RectTransform grid, string resource, UiGridScrollView.MaterialType type)
    {
        RectTransform row = Build.Ui(resource + "Grid", grid, 900f, 180f);
        UiGridScrollView view = row.gameObject.AddComponent<UiGridScrollView>();
        Build.Set(view, "m_materialType", type);
        RectTransform content = Build.Ui(resource + "Content", row, 900f, 180f);
        GridLayoutGroup layout = content.gameObject.AddComponent<GridLayoutGroup>();
        layout.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
        layout.constraintCount = 5;
        layout.cellSize = new Vector2(160f, 160f);
        layout.spacing = new Vector2(10f, 10f);
        ScrollViewContentFitter fitter = row.gameObject.AddComponent<ScrollViewContentFitter>();
        fitter.m_contentGrid = layout;
        Build.Set(view, "m_contentFitter", fitter);
        for (int i = 1; i <= 5; i++)
        {
            RectTransform slot = Build.Ui(resource + "Slot" + i, content, 160f, 160f);
            ResourceRenderer renderer = slot.gameObject.AddComponent<ResourceRenderer>();
            RectTransform mask = Build.Ui(resource + "Mask" + i, slot, 160f, 160f);
            Build.Set(renderer, "m_mask", mask);
            Build.Set(renderer, "m_amountImage", Build.Picture(mask, resource + "Amount" + i));
            Build.Set(renderer, "m_shadowImage", Build.Picture(slot, resource + "Shadow" + i));
            Build.Set(renderer, "m_CostImage", Build.Picture(slot, resource + "CostMark" + i));
            renderer.m_prizeColor = Color.red;
        }
    }

    /// <summary>
    /// Three bars (tools, supplies, decorations) with their cost markers.
    /// </summary>
    static MaterialUIController MaterialBars(RectTransform parent)
    {
        RectTransform panel = Build.Ui("MaterialPanel", parent, 900f, 300f, 0f, -500f);
        MaterialUIController materials = panel.gameObject.AddComponent<MaterialUIController>();
        materials.m_resourceControllerTools = Bar(panel, s_Resources[0]);
        materials.m_resourceControllerSupply = Bar(panel, s_Resources[1]);
        materials.m_resourceControllerDecoration = Bar(panel, s_Resources[2]);
        return materials;
    }

    static ResourceUIController Bar(RectTransform panel, string resource)
    {
        RectTransform bar = Build.Ui(resource + "Bar", panel, 700f, 80f);
        ResourceUIController controller = bar.gameObject.AddComponent<ResourceUIController>();
        controller.m_backgroundProgressAvailable = Build.Sprite("bar");
        controller.m_backgroundProgressNotAvailable = Build.Sprite("bar_short");
        controller.m_markerEnoughResources = Build.Sprite("cost_ok");
        controller.m_markerNotEnoughResources = Build.Sprite("cost_missing");
        controller.m_progressImage = Build.Picture(bar, resource + "Progress");
        controller.m_indicatorImage = Build.Picture(bar, resource + "Cost");
        controller.m_boundaryTransform = bar;
        return controller;
    }

    static void BuildGameOver()
    {
        GameOverManager gameOver = Manager<GameOverManager>("GameOver", AppState.GameOver);
        RectTransform canvas = Build.Ui("GameOverCanvas", gameOver.transform, 1080f, 1920f);
        canvas.gameObject.AddComponent<Canvas>();
        gameOver.canvasGroup = Build.Group(canvas.gameObject);
        Build.Label(canvas, "GameOverTitle", "Run finished");
        Build.Label(canvas, "ScoreLabel", "Score");
        gameOver.scoreText = Build.Label(canvas, "ScoreValue", "");
        Build.Label(canvas, "CoinsLabel", "Coins");
        gameOver.coinText = Build.Label(canvas, "CoinsValue", "");
        Build.Set(gameOver, "m_countClip", Build.Clip("count", 0.05f));
        Build.Set(gameOver, "m_highscoreClip", Build.Clip("highscore"));
        Build.Set(gameOver, "m_highscoreParticles", new[] { Build.Object("HighscoreParticles", canvas).AddComponent<ParticleSystem>() });
        MaterialBars(canvas);

        Build.Button(canvas, "Replay", gameOver.Replay, "Play again");
        gameOver.m_leaveButton = Build.Button(canvas, "Menu", gameOver.BackToMenu, "Menu").gameObject;
        GameObject withProject = Build.Button(canvas, "MenuNewProject", gameOver.BackToMenu, "Menu - a project can be built!").gameObject;
        withProject.SetActive(false);
        gameOver.m_leaveButtonWithProject = withProject;
    }
}
