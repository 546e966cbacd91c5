/*
 * Drives a projects screen where the player pages through project cards, opens one in a build
 * panel and spends resources to unlock it. Start builds a per-project map of preview and detail
 * widgets from ProjectManager's definitions. Update then fades the canvas in and plays a one-time
 * staggered slide-in of the surrounding panels. Once DestroyScene flags the scene, Update fades it
 * out and asks AppStateManager to unload it. Every view reads the selected card from the
 * ScrollRectSnap's ActiveHorizontalIndex, so UpdateProjects and updateMaterials must run again
 * after a scroll or a purchase. Purchases and activation toggles are written through Preferences
 * as serialized project states, after which the bonus effect dictionary is rebuilt.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

/// <summary>
/// Reachable through the static Instance; the selected project index is always read from the scroll
/// snap and never stored here.
/// </summary>
public class ProjectsUIManager : SceneManagerBase {


    public RectTransform projectsPreviewPanel;
    public RectTransform projectsDetailPanel;
    public UiGridController materialGridController;
    public MaterialUIController materialController;
    public UIProjectBuildPanel BuildPanel;
    /// <summary>
    /// The normal and pressed pair style an activate or unlock button, and the disable pair styles
    /// the deactivate button of a project that is currently active.
    /// </summary>
    public Sprite buildButtonSpriteNormal;
    public Sprite buildButtonSpritePressed;
    public Sprite buildButtonSpriteDisable;
    public Sprite buildButtonSpriteDisablePressed;
    public Sprite buildButtonSpriteInactive;

    public Text BuildPanel_Message_Header;
    public Text BuildPanel_ProjectName;
    public Text BuildPanel_Message_Footer;
    public ScrollRect mainProjectsScrollView;
    public CanvasGroup canvasGroup;

    public RectTransform backArrow;
    public RectTransform leftArrow;
    public RectTransform rightArrow;
    public RectTransform materialPanel;
    public RectTransform projectsTitlePanel;
    public RectTransform projectsIndicatorPanel;
    public RectTransform projectsPanel;

    /// <summary>
    /// Cached in Start only after ActivateScene has run, so InitializeProjects cannot use it;
    /// updateMaterials looks the component up directly, which keeps it usable during that first
    /// pass.
    /// </summary>
    private ScrollRectSnap m_mainScrollRectSnap;

    /// <summary>
    /// Pairs the carousel preview card with the detail card of one project; both sit at the same
    /// child index in their panels.
    /// </summary>
    class ProjectUI
    {
        public UIProjectDetail DetailLayout;
        public UIProjectOverview OverviewLayout;
    }

    /// <summary>
    /// Keyed by projectID and filled once in InitializeProjects; a repeated projectID makes
    /// Dictionary.Add throw.
    /// </summary>
    private Dictionary<string, ProjectUI> ui;

    /// <summary>
    /// At most one fade runs per frame; Update checks isFadingIn first, so it wins if both flags
    /// are set.
    /// </summary>
    private bool isFadingIn = false;
    private bool isFadingOut = false;
    /// <summary>
    /// Not a fixed duration: Update divides the frame time by it to get the lerp factor, so a
    /// larger value slows the fade.
    /// </summary>
    public float fadeTime = 0.25f;
    /// <summary>
    /// Set true on the first loaded frame so StartIntroAnimations runs only once.
    /// </summary>
    public bool introAnimationsStarted = false;

    /// <summary>
    /// Kept apart from BuildPanel: this reference is only enabled and asked to fade in its hint
    /// after the panel content is filled.
    /// </summary>
    public UIProjectBuildPanel m_BuildPanel;

    public AudioClip m_ProjectCheckedSfx;
    public AudioClip m_ProjectUncheckedSfx;
    public AudioClip m_ProjectBoughtSfx;

    private static ProjectsUIManager _instance;
    /// <summary>
    /// Stagger in seconds between the slide-ins of StartIntroAnimations.
    /// </summary>
    private float animationDelay = 0.15f;

    public static ProjectsUIManager Instance
    {
        get
        {
            // Lazy lookup for callers that run before Start; Start then overwrites it with this
            // component.
            if (_instance == null)
            {
                _instance = FindObjectOfType<ProjectsUIManager>();
            }
            return _instance;
        }
    }


    protected override void Start()
    {
        base.Start();
        _instance = this;
        // Must exist before ActivateScene, because InitializeProjects adds to it straight away.
        ui = new Dictionary<string, ProjectUI>();
        Debug.Log("Projects Manager started!");
        isFadingIn = true;
        // Starts fully transparent; Update raises the alpha once the scene reports loaded.
        canvasGroup.alpha = 0;
        ActivateScene();
        m_mainScrollRectSnap = mainProjectsScrollView.GetComponent<ScrollRectSnap>();

        // The first project is selected at start, so only the right arrow leads anywhere.
        backArrow.gameObject.SetActive(true);
        leftArrow.gameObject.SetActive(false);
        rightArrow.gameObject.SetActive(true);
    }


    protected override void Update()
    {
        base.Update();

        if (isLoaded) {

            if (isFadingIn == true) {
                // Exponential approach: with fadeTime 0.25 at 60 fps the factor is about 0.067, so
                // each frame closes 6.7% of the gap to 1 and passing 0.95 takes roughly 43 frames.
                // Unscaled time keeps the fade running even when Time.timeScale is zero.
                canvasGroup.alpha = Mathf.Lerp(canvasGroup.alpha, 1, Time.unscaledDeltaTime / fadeTime);

                // The lerp never lands exactly on 1, so a threshold snaps the alpha and ends the
                // fade.
                if (canvasGroup.alpha > 0.95f) {
                    canvasGroup.alpha = 1;
                    isFadingIn = false;
                }
            }
            else if (isFadingOut == true) {
                canvasGroup.alpha = Mathf.Lerp(canvasGroup.alpha, 0, Time.unscaledDeltaTime / fadeTime);

                if (canvasGroup.alpha < 0.01f) {
                    canvasGroup.alpha = 0;
                    isFadingOut = false;
                    // Unloading is requested only after the canvas is fully transparent.
                    AppStateManager.Instance.TryUnloadScene(m_SceneState);
                }
            }

            if (!introAnimationsStarted)
            {
                introAnimationsStarted = true;
                StartIntroAnimations();
            }
        }
    }


    /// <summary>
    /// Each element is moved off screen from its stored anchored position and tweened back over 0.5
    /// s with pixel snapping. Delays are animationDelay times counter: 0, 0.15, 0.15, 0.45, 0.6,
    /// 0.75 and 0.9 s for projects panel, right arrow, left arrow, indicator, title, materials and
    /// back arrow; the left arrow shares the right arrow's slot through counter-1.
    /// </summary>
    void StartIntroAnimations() {
        int counter = 0;
        float pos = 0;

        pos = projectsPanel.anchoredPosition.x;
        // The start x is the negated position plus the width: with x 100 and width 800 the panel
        // starts at 700 and slides left to 100.
        projectsPanel.anchoredPosition = new Vector2((projectsPanel.anchoredPosition.x * -1) + projectsPanel.rect.width, projectsPanel.anchoredPosition.y);
        projectsPanel.gameObject.SetActive(true);
        projectsPanel.DOAnchorPos(new Vector2(pos, projectsPanel.anchoredPosition.y), 0.5f, true).SetDelay(animationDelay * counter);
        ++counter;

        pos = rightArrow.anchoredPosition.x;
        rightArrow.anchoredPosition = new Vector2((rightArrow.anchoredPosition.x * -1) + rightArrow.rect.width, rightArrow.anchoredPosition.y);
        rightArrow.gameObject.SetActive(true);
        rightArrow.DOAnchorPos(new Vector2(pos, rightArrow.anchoredPosition.y), 0.5f, true).SetDelay(animationDelay * counter);
        ++counter;

        pos = leftArrow.anchoredPosition.x;
        // Subtracting the width starts the left-side elements past the left edge instead, as the
        // back arrow does below.
        leftArrow.anchoredPosition = new Vector2((leftArrow.anchoredPosition.x * -1) - leftArrow.rect.width, leftArrow.anchoredPosition.y);
        // Kept hidden because the first project is selected; UpdateProjects shows it once the
        // selection moves.
        leftArrow.gameObject.SetActive(false);
        leftArrow.DOAnchorPos(new Vector2(pos, leftArrow.anchoredPosition.y), 0.5f, true).SetDelay(animationDelay * (counter-1));
        ++counter;

        pos = projectsIndicatorPanel.anchoredPosition.y;
        // The indicator starts two heights up, the title one height up, and the material panel
        // below through the subtracted height.
        projectsIndicatorPanel.anchoredPosition = new Vector2(projectsIndicatorPanel.anchoredPosition.x, (projectsIndicatorPanel.anchoredPosition.y * -1) + (projectsIndicatorPanel.rect.height * 2));
        projectsIndicatorPanel.gameObject.SetActive(true);
        projectsIndicatorPanel.DOAnchorPos(new Vector2(projectsIndicatorPanel.anchoredPosition.x, pos), 0.5f, true).SetDelay(animationDelay * counter);
        ++counter;

        pos = projectsTitlePanel.anchoredPosition.y;
        projectsTitlePanel.anchoredPosition = new Vector2(projectsTitlePanel.anchoredPosition.x, (projectsTitlePanel.anchoredPosition.y * -1) + (projectsTitlePanel.rect.height));
        projectsTitlePanel.gameObject.SetActive(true);
        projectsTitlePanel.DOAnchorPos(new Vector2(projectsTitlePanel.anchoredPosition.x, pos), 0.5f, true).SetDelay(animationDelay * counter);
        ++counter;

        pos = materialPanel.anchoredPosition.y;
        materialPanel.anchoredPosition = new Vector2(materialPanel.anchoredPosition.x, (materialPanel.anchoredPosition.y * -1) - (materialPanel.rect.height));
        materialPanel.gameObject.SetActive(true);
        materialPanel.DOAnchorPos(new Vector2(materialPanel.anchoredPosition.x, pos), 0.5f, true).SetDelay(animationDelay * counter);
        ++counter;

        pos = backArrow.anchoredPosition.x;
        backArrow.anchoredPosition = new Vector2((backArrow.anchoredPosition.x * -1) - backArrow.rect.width, backArrow.anchoredPosition.y);
        backArrow.gameObject.SetActive(true);
        backArrow.DOAnchorPos(new Vector2(pos, backArrow.anchoredPosition.y), 0.5f, true).SetDelay(animationDelay * counter);
        ++counter;

    }


    /// <summary>
    /// Activation only builds the project widgets.
    /// </summary>
    protected override void ActivateScene()
    {
       
        
        InitializeProjects();

    }

    public void BackButtonClicked()
    {
        NotifyAppStateManager();
    }



    /// <summary>
    /// Only marks the fade-out; Update does the unload when the alpha reaches zero. Lists without
    /// this scene's state are ignored.
    /// </summary>
    public override void DestroyScene(List<AppState> appStates)
    {
        if (appStates.Contains(m_SceneState))
        {
            isFadingOut = true;
        }
    }

    /// <summary>
    /// Back always requests the main menu state.
    /// </summary>
    protected override void NotifyAppStateManager()
    {
        AppStateManager.Instance.SetNewState(AppState.MainMenu);
    }


    /// <summary>
    /// Requires one preview child and one detail child per definition, matched by index; on a count
    /// mismatch it only logs, leaving ui empty and the material panel unfilled.
    /// </summary>
    private void InitializeProjects()
    {
        ProjectDefinitionCollection coll = ProjectManager.Instance.ProjectDefinitionCollection;

        if (coll.projectDefinitions.Count == projectsPreviewPanel.childCount && coll.projectDefinitions.Count == projectsDetailPanel.childCount)
        {
            int defCount = coll.projectDefinitions.Count;


            //PROJECT DETAILS
            for (int i = 0; i < defCount; ++i)
            {
                ProjectUI item = new ProjectUI();

                var def = coll.projectDefinitions[i];

                //Project Overview
                var detailLayout = projectsPreviewPanel.GetChild(i).GetComponent<UIProjectOverview>();
                // detailLayout holds the preview panel's UIProjectOverview and overviewLayout the
                // detail panel's UIProjectDetail; only index 0, the card shown first, starts
                // without the locked overlay.
                detailLayout.LockedImage.enabled = i == 0 ? false : true;
                item.OverviewLayout = detailLayout;
                // The card's click handler receives its position i in the definition list.
                detailLayout.ClickHandler.Index = i;

                var overviewLayout = projectsDetailPanel.GetChild(i).GetComponent<UIProjectDetail>();

                overviewLayout.ProjectNameText.text = Loca.GetLocalizedString(def.projectNameLocaKey);
                // Only index 0 gets an interactable build button here; UpdateProjects later moves
                // this to whichever card is selected.
                overviewLayout.BuildButton.interactable = i == 0 ? true : false;
                // The enabled sprite fills the first two slots and the disabled sprite the last
                // two; the bonus button itself is not made interactable here.
                overviewLayout.BonusButtonStateHandler.SetButtonSprites(def.bonusIconEnabled, def.bonusIconEnabled, def.bonusIconDisabled, def.bonusIconDisabled);
                overviewLayout.BonusButton.interactable = false;

                // Bought projects show the full image and enabled bonus icon, the others the
                // locked image, disabled icon and lock.
                if (ProjectManager.Instance.checkIfprojectIsBought(def.projectID))
                {
                    overviewLayout.BonusImage.sprite = def.bonusIconEnabled;
                    overviewLayout.ProjectImage.sprite = def.projectImage;
                    overviewLayout.ProjectImage.color = Color.white;
                    overviewLayout.LockImage.enabled = false;
                    overviewLayout.BonusButtonStateHandler.IsEnabled = true;
                }
                else
                {
                    overviewLayout.BonusImage.sprite = def.bonusIconDisabled;
                    overviewLayout.ProjectImage.sprite = def.projectImageLocked;
                    overviewLayout.ProjectImage.color = Color.white;
                    overviewLayout.LockImage.enabled = true;
                    overviewLayout.BonusButtonStateHandler.IsEnabled = false;
                }
                item.DetailLayout = overviewLayout;

                ui.Add(def.projectID, item);
            }

            leftArrow.gameObject.SetActive(false);

            updateMaterials();
        }
        else
        {
            Debug.Log("The number of project definitions is not equal to the number of elements in the projects detail panel or the projects preview panel.");
        }

        
    }

    /// <summary>
    /// Re-applies selection and purchase state to every card, then fixes the arrows and the
    /// material panel; call it after scrolling or buying.
    /// </summary>
    public void UpdateProjects()
    {
        ProjectDefinitionCollection coll = ProjectManager.Instance.ProjectDefinitionCollection;
        ProjectDefinition def = null;
        for (int i = 0, defCount = coll.projectDefinitions.Count; i < defCount; ++i)
        {
            def = coll.projectDefinitions[i];
            // This local shadows the field; the indexer throws for a projectID missing from the
            // map.
            ProjectUI ui = this.ui[def.projectID];

            if (ui != null)
            {
                bool isSelectedProject = i == m_mainScrollRectSnap.ActiveHorizontalIndex;

                // Only the selected card keeps an interactable build button and drops the locked
                // overlay; all others get the overlay.
                ui.DetailLayout.BuildButton.interactable = isSelectedProject;
                ui.OverviewLayout.LockedImage.enabled = i == m_mainScrollRectSnap.ActiveHorizontalIndex ? false : true;

                if (ProjectManager.Instance.checkIfprojectIsBought(def.projectID))
                {
                    ui.DetailLayout.ProjectImage.sprite = def.projectImage;
                    ui.DetailLayout.ProjectImage.color = Color.white;
                    ui.DetailLayout.LockImage.enabled = false;

                    ui.DetailLayout.BonusButtonStateHandler.IsEnabled = true;
                    // IsActive mirrors the stored toggle, which OnBuildClicked flips for projects
                    // already built.
                    ui.DetailLayout.BonusButtonStateHandler.IsActive = ProjectManager.Instance.CheckIfprojectIsActive(def.projectID);
                    
                }
                else
                {
                    // The unbought branch resets only the image and the lock.
                    ui.DetailLayout.ProjectImage.sprite = def.projectImageLocked;
                    ui.DetailLayout.ProjectImage.color = Color.white;
                    ui.DetailLayout.LockImage.enabled = true;
                }
            }
        }

        // With 4 screens, index 0 shows only the right arrow, index 3 only the left, and indices 1
        // and 2 both.
        if (m_mainScrollRectSnap.ActiveHorizontalIndex == 0)
        {
            leftArrow.gameObject.SetActive(false);
            rightArrow.gameObject.SetActive(true);
        }
        else if(m_mainScrollRectSnap.ActiveHorizontalIndex == m_mainScrollRectSnap.screensHorizontally -1)
        {
            leftArrow.gameObject.SetActive(true);
            rightArrow.gameObject.SetActive(false);
        }
        else
        {
            leftArrow.gameObject.SetActive(true);
            rightArrow.gameObject.SetActive(true);
        }

        updateMaterials();
    }

    /// <summary>
    /// Opens the build panel for the selected card, styled by ProjectManager's build state. The
    /// panel stacks a locked and a bought version of the image and bonus icon and shows one of them
    /// by alpha.
    /// </summary>
    public void OnBuildProjectClicked()
    {
        ProjectDefinition def =
            ProjectManager.Instance.ProjectDefinitionCollection.projectDefinitions[m_mainScrollRectSnap.ActiveHorizontalIndex];

        SoundManager.Instance.PlaySound("Menu/navigation");

        ProjectManager.ProjectBuildState buildState = ProjectManager.Instance.CheckIfProjectCanBeBuild(def);
        
        // SpriteState is a struct, so edits go to this copy and take effect only when it is
        // assigned back after the switch.
        var buildButtonSpriteState = BuildPanel.m_buildButton.spriteState;

        switch (buildState)
        {
            case ProjectManager.ProjectBuildState.ALREADY_BUILD:
                Debug.Log("Bereits freigeschaltet!");

                BuildPanel.m_starImage.rectTransform.localScale = Vector3.one;
                BuildPanel.m_lockImage.enabled = false;
                BuildPanel.m_projectImage.color = new Color(1f, 1f, 1f, 0f);
                BuildPanel.m_projectImageBought.color = new Color(1f, 1f, 1f, 1f);
                BuildPanel.m_bonusIconImageBought.color = new Color(1f, 1f, 1f, 1f);
                BuildPanel.m_bonusIconImage.color = new Color(1f, 1f, 1f, 0f);

                // Once built, only the ID "horse" gets an interactable toggle: deactivate in red
                // while active, activate in green otherwise. Every other built project gets a
                // grey, disabled unlock label.
                if (def.projectID == "horse")
                {
                    if (ProjectManager.Instance.CheckIfprojectIsActive(def.projectID))
                    {
                        BuildPanel.m_buildButtonText.Term = "button_projects_deactivate";//switch to deactivate
                        BuildPanel.BuildButtonText.color = Colors.m_NorrinoRed;
                        BuildPanel.m_buildButtonImage.sprite = buildButtonSpriteDisable;
                        buildButtonSpriteState.pressedSprite = buildButtonSpriteDisablePressed;
                    }
                    else
                    {
                        BuildPanel.m_buildButtonText.Term = "button_projects_activate";//switch to activate
                        BuildPanel.BuildButtonText.color = Colors.m_NorrinoGreen;
                        BuildPanel.m_buildButtonImage.sprite = buildButtonSpriteNormal;
                        buildButtonSpriteState.pressedSprite = buildButtonSpritePressed;
                    }
                    BuildPanel.m_buildButton.interactable = true;
                }
                else
                {
                    BuildPanel.m_buildButtonText.Term = "button_projects_unlock";//switch to unlock
                    BuildPanel.BuildButtonText.color = Colors.m_NorrinoGrey;
                    BuildPanel.m_buildButton.interactable = false;
                }
                
                break;
            case ProjectManager.ProjectBuildState.BUILDABLE:
                Debug.Log("Freischaltbar!");

                // Resets the panel to the locked look; this case then adds green text and the
                // normal pressed sprite.
                DisplayDisabledProject();

                BuildPanel.BuildButtonText.color = Colors.m_NorrinoGreen;
                buildButtonSpriteState.pressedSprite = buildButtonSpritePressed;

                BuildPanel.m_buildButton.interactable = true;
                break;
            case ProjectManager.ProjectBuildState.NOT_ENOUGH_RESOURCES:
                Debug.Log("Nicht genügend Materialien!");

                // The missing-resources case plays the unchecked sound on opening and leaves the
                // button disabled.
                SoundManager.Instance.PlaySound(m_ProjectUncheckedSfx);

                DisplayDisabledProject();
                BuildPanel.BuildButtonText.color = Colors.m_NorrinoGrey;

                BuildPanel.m_buildButton.interactable = false;

                // A state matching no case skips styling but still gets the shared content below.
                break;
        }

        BuildPanel.m_buildButton.spriteState = buildButtonSpriteState;
        // Both layers always get their sprites; the switch above decides which one is visible.
        BuildPanel.m_projectImage.sprite = def.projectImageLocked;
        BuildPanel.m_projectImageBought.sprite = def.projectImage;
        BuildPanel.m_bonusIconImage.sprite = def.bonusIconDisabled;
        BuildPanel.m_bonusIconImageBought.sprite = def.bonusIconEnabled;
        BuildPanel.m_projectTitle.Term = def.projectNameLocaKey;
        BuildPanel.DescriptionTextElement.text = string.Empty;


        // Coin bonuses show intensity times the balancing PointsPerCoin, so intensity 5 with 100
        // points per coin gives 500 in N0 format. Material bonuses pass the raw intensity, and any
        // other effect uses its text without a parameter.
        if (def.bonusEffect == ProjectDefinition.BonusEffect.Material)
        {
            BuildPanel.DescriptionTextElement.text = 
                Loca.GetLocalizedStringWithParam(def.bonusEffektDescriptionLocaKey, "value", def.bonusEffectIntensity.ToString());
        }
        else if (def.bonusEffect == ProjectDefinition.BonusEffect.Coin)
        {
            BuildPanel.DescriptionTextElement.text =
               Loca.GetLocalizedStringWithParam(def.bonusEffektDescriptionLocaKey, "value",
               NumberFormatter.Format(NumberFormatter.FormatType.N0, 
               def.bonusEffectIntensity * SceneManager.Instance.Balancing.m_PointsPerCoin));
        }
        else
        {
            BuildPanel.DescriptionTextElement.text = Loca.GetLocalizedString(def.bonusEffektDescriptionLocaKey);


        }

        // Content is filled before the panel is shown and its hint faded in.
        BuildPanel.gameObject.SetActive(true);

        

        m_BuildPanel.enabled = true;
        m_BuildPanel.FadeInProjectHint();

    }

    /// <summary>
    /// Locked look: lock icon on, star hidden by zero scale, locked layers opaque, bought layers
    /// transparent, unlock label. Pressed sprite, text color and interactable are left to the
    /// caller.
    /// </summary>
    private void DisplayDisabledProject()
    {
        BuildPanel.m_lockImage.enabled = true;
        BuildPanel.m_starImage.rectTransform.localScale = Vector3.zero;
        BuildPanel.m_projectImage.color = new Color(1f, 1f, 1f, 1f);
        BuildPanel.m_projectImageBought.color = new Color(1f, 1f, 1f, 0f);
        BuildPanel.m_bonusIconImage.color = new Color(1f, 1f, 1f, 1f);
        BuildPanel.m_bonusIconImageBought.color = new Color(1f, 1f, 1f, 0f);
        BuildPanel.m_buildButtonText.Term = "button_projects_unlock";
        BuildPanel.m_buildButtonImage.sprite = buildButtonSpriteNormal;
    }

    /// <summary>
    /// Punches the pressed control, plays the navigation sound and hides the panel without changing
    /// any stored state.
    /// </summary>
    public void OnAbortBuildClick(RectTransform transform)
    {
        transform.DOPunchScale(force, duration, vibrato, elasticity);
        SoundManager.Instance.PlaySound("Menu/navigation");
        BuildPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Re-reads the build state at click time rather than relying on the state the panel was opened
    /// with.
    /// </summary>
    public void OnBuildClicked(RectTransform transform)
    {
        transform.DOPunchScale(force, duration, vibrato, elasticity);

        ProjectDefinition def =
            ProjectManager.Instance.ProjectDefinitionCollection.projectDefinitions[m_mainScrollRectSnap.ActiveHorizontalIndex];

        ProjectManager.ProjectBuildState buildState = ProjectManager.Instance.CheckIfProjectCanBeBuild(def);

        // The star is hidden first; the already-built branch restores it and the buildable branch
        // grows it back with a tween.
        BuildPanel.m_starImage.rectTransform.localScale = Vector3.zero;

        switch (buildState)
        {
            case ProjectManager.ProjectBuildState.ALREADY_BUILD:
                Debug.Log("Bereits in Besitz!");
                SoundManager.Instance.PlaySound("Menu/navigation");

                // Flips the stored active flag: an active project is written with false, an
                // inactive one with true, and the second argument is true in both.
                ProjectPreferenceSerializer serializer
                        = ProjectManager.Instance.CheckIfprojectIsActive(def.projectID)
                        ? new ProjectPreferenceSerializer(def.projectID, true, false)
                        : new ProjectPreferenceSerializer(def.projectID, true, true);

                Preferences.SetProjectState(def.projectID, serializer.ToJson());

                BuildPanel.m_starImage.rectTransform.localScale = Vector3.one;
                
                var buildButtonSpriteState = BuildPanel.m_buildButton.spriteState;

                // The label is chosen from CheckIfprojectIsActive read after the write; other
                // projects keep the labels set when the panel opened.
                if (def.projectID == "horse")
                {
                    if (ProjectManager.Instance.CheckIfprojectIsActive(def.projectID))
                    {
                        BuildPanel.m_buildButtonText.Term = "button_projects_deactivate";//switch to deactivate
                        BuildPanel.BuildButtonText.color = Colors.m_NorrinoRed;
                        BuildPanel.m_buildButtonImage.sprite = buildButtonSpriteDisable;
                        buildButtonSpriteState.pressedSprite = buildButtonSpriteDisablePressed;
                        SoundManager.Instance.PlaySound(m_ProjectCheckedSfx);
                    }
                    else
                    {
                        BuildPanel.m_buildButtonText.Term = "button_projects_activate";//switch to activate
                        BuildPanel.BuildButtonText.color = Colors.m_NorrinoGreen;
                        BuildPanel.m_buildButtonImage.sprite = buildButtonSpriteNormal;
                        buildButtonSpriteState.pressedSprite = buildButtonSpritePressed;
                        SoundManager.Instance.PlaySound(m_ProjectUncheckedSfx);
                    }

                    BuildPanel.m_buildButton.interactable = true;
                }

                BuildPanel.m_buildButton.spriteState = buildButtonSpriteState;
                

                // Refreshes the cards so their bonus state shows the new flag.
                UpdateProjects();
                break;
            case ProjectManager.ProjectBuildState.BUILDABLE:

                ActivateProject(def);

                break;
        }

        // Runs after every click, whatever the build state, so bonus lookups match the stored
        // project states.
        ProjectManager.Instance.GenerateBonusEffectDictionary();
    }

    /// <summary>
    /// Spends def.Cost, stores the project as bought and active, then animates the reveal on the
    /// open panel.
    /// </summary>
    private void ActivateProject(ProjectDefinition def)
    {
        SoundManager.Instance.PlaySound(m_ProjectBoughtSfx);

        Preferences.SubstractFromTotalResources(def.Cost);

        ProjectPreferenceSerializer serializer = new ProjectPreferenceSerializer(def.projectID, true, true);
        Preferences.SetProjectState(def.projectID, serializer.ToJson());

        var buildButtonSpriteState = BuildPanel.m_buildButton.spriteState;

        // Over 1.5 s the star grows with an elastic ease of amplitude 1.2, and the bought layers
        // fade in over the locked ones.
        BuildPanel.m_starImage.rectTransform.DOScale(Vector3.one, 1.5f).SetEase(Ease.OutElastic, 1.2f); 
        BuildPanel.m_projectImageBought.DOFade(1f, 1.5f);
        BuildPanel.m_bonusIconImageBought.DOFade(1f, 1.5f);

        BuildPanel.m_lockImage.enabled = false;
        


         // Same button labelling as the panel's already-built case: only "horse" stays
         // interactable for toggling.
         if (def.projectID == "horse")
         {
             if (ProjectManager.Instance.CheckIfprojectIsActive(def.projectID))
             {
                    BuildPanel.m_buildButtonText.Term = "button_projects_deactivate";//switch to deactivate
                    BuildPanel.BuildButtonText.color = Colors.m_NorrinoRed;
                    BuildPanel.m_buildButtonImage.sprite = buildButtonSpriteDisable;
                    buildButtonSpriteState.pressedSprite = buildButtonSpriteDisablePressed;
             }
            else
            {
                BuildPanel.m_buildButtonText.Term = "button_projects_activate";//switch to activate
                BuildPanel.BuildButtonText.color = Colors.m_NorrinoGreen;
                BuildPanel.m_buildButtonImage.sprite = buildButtonSpriteNormal;
                buildButtonSpriteState.pressedSprite = buildButtonSpritePressed;
            }
            BuildPanel.m_buildButton.interactable = true;
        }
        else
        {
            BuildPanel.m_buildButtonText.Term = "button_projects_unlock";
            BuildPanel.BuildButtonText.color = Colors.m_NorrinoGrey;
            BuildPanel.m_buildButton.interactable = false;
        }

        BuildPanel.m_buildButton.spriteState = buildButtonSpriteState;

        // Refreshes every card and the material panel, which now shows the reduced resources.
        UpdateProjects();
    }



    /// <summary>
    /// Fills the material panel for the selected definition from the stored total resources. Reads
    /// the index through GetComponent, not m_mainScrollRectSnap, so it also works inside
    /// InitializeProjects.
    /// </summary>
    public void updateMaterials()
    {
        int i = mainProjectsScrollView.GetComponent<ScrollRectSnap>().ActiveHorizontalIndex;
        ProjectDefinition def = ProjectManager.Instance.ProjectDefinitionCollection.projectDefinitions[i];
        materialController.Fill(Preferences.GetTotalResources(), def);

        // Uses the definition index as a child index, relying on the count check in
        // InitializeProjects.
        UIProjectDetail uiDetail = projectsDetailPanel.GetChild(i).GetComponent<UIProjectDetail>();

        //Start Idle Animation if Buildable
        if (ProjectManager.Instance.CheckIfProjectCanBeBuild(def) == ProjectManager.ProjectBuildState.BUILDABLE)
        {
            // The idle punch plays only on the selected card and only while it is buildable.
            uiDetail.IdlePunchAnimaion.enabled = true;
        }
        else
        {
            uiDetail.IdlePunchAnimaion.enabled = false;
        }


        //Stop Idle Animation of all Projects except selected one
        foreach (RectTransform pUI in projectsDetailPanel)
        {
            // Iterating a Transform yields its children; every child other than the selected one
            // has its idle animation turned off.
            UIProjectDetail u = pUI.GetComponent<UIProjectDetail>();

            if (u != uiDetail)
            {
                u.IdlePunchAnimaion.enabled = false;
            }
        }
    }
}
