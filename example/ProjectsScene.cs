/*
 * Assembles the Projects screen: a canvas with title, indicator and a panel holding two horizontal
 * scroll views, a wide detail view that snaps one page per project and a narrow strip of tiles,
 * each given the other as its twin. One tile and one detail page are made per entry of s_Projects,
 * in list order, so the n-th tile matches the n-th page. The buttons, material bars and hidden
 * build panel are made before ProjectsUIManager exists, and their handlers reach it through a
 * captured variable that is filled in only at the end.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "Projects" scene: a snapping scroll view with one detail page per project, its twin strip of tiles,
/// arrows, resource bars and the build panel with its hint.
/// </summary>
static partial class Scenes
{
    static void BuildProjects()
    {
        GameObject root = Build.Object("Projects");
        UIManager ui = root.AddComponent<UIManager>();
        RectTransform canvas = Build.Ui("ProjectsCanvas", root.transform, 1080f, 1920f);
        ui.canvas = canvas.gameObject.AddComponent<Canvas>();
        CanvasGroup group = Build.Group(canvas.gameObject);

        RectTransform title = Build.Ui("TitlePanel", canvas, 800f, 150f, 0f, 800f);
        Build.Label(title, "ProjectsTitle", "Projects");
        RectTransform indicator = Build.Ui("IndicatorPanel", canvas, 600f, 60f, 0f, 680f);
        RectTransform panel = Build.Ui("ProjectsPanel", canvas, 1080f, 1100f);

        // count sets every width below: with the four projects from Register the tile strip is 300
        // × 4 = 1200 wide and the detail content 1080 × 4 = 4320, four 1080-wide pages, which
        // matches screensHorizontally on the snap component.
        int count = s_Projects.Count;
        ScrollRect tilesView = Build.Ui("ProjectTilesView", panel, 1000f, 200f, 0f, -450f).gameObject.AddComponent<ScrollRect>();
        tilesView.vertical = false;
        RectTransform tiles = Build.Ui("ProjectTiles", tilesView.transform, 300f * count, 200f);
        tilesView.content = tiles;

        GameObject mainView = Build.Ui("ProjectsScrollView", panel, 1080f, 800f, 0f, 100f).gameObject;
        ScrollRect main = mainView.AddComponent<ScrollRect>();
        main.vertical = false;
        RectTransform details = Build.Ui("ProjectDetails", mainView.transform, 1080f * count, 800f);
        main.content = details;
        // The twin link is set both ways, main to tiles here and tiles to main two lines down, so
        // each view holds a reference to the other.
        mainView.AddComponent<ScrollRectSnap>().screensHorizontally = count;
        mainView.AddComponent<ScrollViewTwinController>().twinScrollRect = tilesView;
        tilesView.gameObject.AddComponent<ScrollViewTwinController>().twinScrollRect = main;

        // projects stays null until after the loop; the lambdas below capture the variable, not
        // its current value, so a click made once the scene is built reaches the finished
        // ProjectsUIManager.
        ProjectsUIManager projects = null;
        foreach (ProjectDefinition def in s_Projects)
        {
            // Tiles are 240 wide while the strip allots 300 per project.
            RectTransform tile = Build.Ui("Tile_" + def.projectID, tiles, 240f, 200f);
            UIProjectOverview overview = tile.gameObject.AddComponent<UIProjectOverview>();
            // Fields named by string go through Build.Set, as HighscoreUIManager's private
            // m_HighscoreElements does in Scenes.cs; public fields, such as those on
            // ProjectsUIManager below, are assigned directly.
            Build.Set(overview, "m_backgroundImage", tile.gameObject.AddComponent<Image>());
            Build.Set(overview, "m_lockedImage", Build.Picture(tile, "TileLock_" + def.projectID, Build.Sprite("tile_locked")));
            Build.Set(overview, "m_projectText", Build.Label(tile, "TileName_" + def.projectID, ""));
            Build.Set(overview, "m_clickHandler", tile.gameObject.AddComponent<ContentStepClickHandler>());

            RectTransform page = Build.Ui("Detail_" + def.projectID, details, 1080f, 800f);
            UIProjectDetail detail = page.gameObject.AddComponent<UIProjectDetail>();
            Build.Set(detail, "m_projectImage", Build.Picture(page, "ProjectImage_" + def.projectID));
            Build.Set(detail, "m_bonusImage", Build.Picture(page, "BonusImage_" + def.projectID));
            Build.Set(detail, "m_bonusStateImage", Build.Picture(page, "BonusState_" + def.projectID));
            Build.Set(detail, "m_lockImage", Build.Picture(page, "Lock_" + def.projectID, Build.Sprite("lock")));
            Build.Set(detail, "m_projectNameText", Build.Label(page, "Name_" + def.projectID, ""));
            // Every page's Build button calls the same OnBuildProjectClicked; which project is
            // meant is not passed here.
            Button build = Build.Button(page, "Build", t => projects.OnBuildProjectClicked(), "Build");
            IdlePunchAnimation punch = build.gameObject.AddComponent<IdlePunchAnimation>();
            punch.interval = 3f;
            punch.scalePunchForce = new Vector3(0.1f, 0.1f, 0f);
            punch.scalePunchDuration = 0.3f;
            punch.scalePunchVibrato = 10;
            punch.scalePunchElasticity = 1f;
            // The punch is fully configured but left switched off, so the build button does not
            // pulse when the page is created.
            punch.enabled = false;
            Build.Set(detail, "m_buildButton", build);
            Build.Set(detail, "m_idlePunchAnim", punch);
            ButtonStateHandler bonus = Build.Toggle(page, "Bonus_" + def.projectID, h => { });
            Build.Set(detail, "m_bonusButton", bonus.GetComponent<Button>());
            Build.Set(detail, "m_bonusButtonStateHandler", bonus);
        }

        // Back and both arrows get no label text, only UIManager click methods; their
        // RectTransforms are handed to ProjectsUIManager below.
        Button back = Build.Button(canvas, "Back", ui.OnBackClick, null, 0f);
        Button left = Build.Button(canvas, "LeftArrow", ui.OnLeftArrowClick, null, 0f);
        Button right = Build.Button(canvas, "RightArrow", ui.OnRightArrowClick, null, 1f);
        MaterialUIController materials = MaterialBars(canvas);
        // BuildPanel receives a function returning projects rather than its value, because
        // projects is still null at this point.
        UIProjectBuildPanel buildPanel = BuildPanel(canvas, () => projects);

        // Added last, after everything it references exists; this is the value the earlier lambdas
        // read when clicked.
        projects = root.AddComponent<ProjectsUIManager>();
        projects.m_SceneState = AppState.Projects;
        projects.canvasGroup = group;
        projects.projectsTitlePanel = title;
        projects.projectsIndicatorPanel = indicator;
        projects.projectsPanel = panel;
        projects.projectsPreviewPanel = tiles;
        projects.projectsDetailPanel = details;
        projects.mainProjectsScrollView = main;
        projects.backArrow = (RectTransform)back.transform;
        projects.leftArrow = (RectTransform)left.transform;
        projects.rightArrow = (RectTransform)right.transform;
        projects.materialController = materials;
        projects.materialPanel = (RectTransform)materials.transform;
        projects.BuildPanel = buildPanel;
        projects.m_BuildPanel = buildPanel;
        projects.buildButtonSpriteNormal = Build.Sprite("build");
        projects.buildButtonSpritePressed = Build.Sprite("build_pressed");
        projects.buildButtonSpriteDisable = Build.Sprite("build_disabled");
        projects.buildButtonSpriteDisablePressed = Build.Sprite("build_disabled_pressed");
        projects.buildButtonSpriteInactive = Build.Sprite("build_inactive");
        projects.m_ProjectCheckedSfx = Build.Clip("project_checked");
        projects.m_ProjectUncheckedSfx = Build.Clip("project_unchecked");
        projects.m_ProjectBoughtSfx = Build.Clip("project_bought");
    }

    /// <summary>
    /// The confirmation panel (hidden until a project's build button is pressed) with the sliding hint.
    /// </summary>
    static UIProjectBuildPanel BuildPanel(RectTransform canvas, System.Func<ProjectsUIManager> projects)
    {
        // Every part of the panel, hint included, hangs under this root, so deactivating it at the
        // end hides all of it.
        RectTransform root = Build.Ui("BuildPanel", canvas, 1000f, 1400f);
        UIProjectBuildPanel panel = root.gameObject.AddComponent<UIProjectBuildPanel>();
        panel.m_projectBackgroundImage = root.gameObject.AddComponent<Image>();
        panel.m_projectImage = Build.Picture(root, "PanelProjectImage");
        panel.m_projectImageBought = Build.Picture(root, "PanelProjectImageBought");
        panel.m_bonusIconImage = Build.Picture(root, "PanelBonusIcon");
        panel.m_bonusIconImageBought = Build.Picture(root, "PanelBonusIconBought");
        panel.m_lockImage = Build.Picture(root, "PanelLock", Build.Sprite("lock"));
        panel.m_starImage = Build.Picture(root, "PanelStar", Build.Sprite("star"));
        // Title, description and confirm label each get a Localize component on the same object as
        // their Text; for the description and confirm label the Text also goes to the panel by
        // name, so the panel holds both.
        panel.m_projectTitle = Build.Label(root, "PanelTitle", "").gameObject.AddComponent<Localize>();
        Text description = Build.Label(root, "Description", "");
        panel.m_descriptionText = description.gameObject.AddComponent<Localize>();
        Build.Set(panel, "m_descriptionTextElement", description);

        // projects() is evaluated at click time, not here, so it yields the ProjectsUIManager
        // assigned at the end of BuildProjects.
        Button confirm = Build.Button(root, "BuildConfirm", t => projects().OnBuildClicked(t));
        Text confirmLabel = Build.Label(confirm.transform, "BuildConfirmLabel", "");
        panel.m_buildButton = confirm;
        panel.m_buildButtonImage = confirm.image;
        panel.m_buildButtonText = confirmLabel.gameObject.AddComponent<Localize>();
        Build.Set(panel, "m_buildButtonTextElement", confirmLabel);
        Build.Button(root, "Abort", t => projects().OnAbortBuildClick(t), "Close");

        Image hint = Build.Picture(root, "ProjectHint", null, 900f, 300f);
        // Alpha 0.8 leaves the hint slightly see-through over the panel.
        hint.color = new Color(1f, 1f, 1f, 0.8f);
        // The hint image is its own button: a tap anywhere on it calls FadeOutProjectHint.
        Button hintButton = hint.gameObject.AddComponent<Button>();
        hintButton.targetGraphic = hint;
        hintButton.onClick.AddListener(panel.FadeOutProjectHint);
        panel.m_projectHintButton = hintButton;
        // The character is a child of the hint and the bubble a child of the character, so
        // deactivating the hint object also hides both.
        RectTransform character = Build.Ui("HintCharacter", hint.transform, 300f, 300f, 150f, 0f, 0f);
        Image bubble = Build.Picture(character, "SpeechBubble", null, 500f, 200f);
        Build.Set(panel, "m_projectHintContainer", hint);
        Build.Set(panel, "m_zolliContainer", character);
        Build.Set(panel, "m_zolliImage", Build.Picture(character, "HintCharacterImage"));
        Build.Set(panel, "m_speechBubbleImage", bubble);
        Build.Set(panel, "m_speechBubbleText", Build.Label(bubble.transform, "SpeechBubbleText", ""));

        // Both the object and the component start switched off; showing the panel needs both
        // turned back on.
        root.gameObject.SetActive(false);
        panel.enabled = false;
        return panel;
    }
}
