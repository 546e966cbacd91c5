/*
 * Reads each project's saved state from Preferences and answers whether the project is bought,
 * active or affordable. Start fills a per-effect table of summed intensities from the projects
 * that are both bought and active, and GetEffectBonus reads only that table. Changes to stored
 * states therefore reach the bonuses only through another GenerateBonusEffectDictionary call.
 * Instance is set in Awake and stays null before it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Answers which projects are bought and active, and sums the bonus effects of the active ones.
/// A project's state is stored as ProjectPreferenceSerializer JSON under its projectID; no entry
/// means never bought.
/// </summary>
public class ProjectManager : MonoBehaviour
{
    public enum ProjectBuildState
    {
        ALREADY_BUILD,
        BUILDABLE,
        NOT_ENOUGH_RESOURCES
    }

    /// <summary>
    /// Awake overwrites this without checking for an earlier manager, so the last one to wake is
    /// the one returned.
    /// </summary>
    private static ProjectManager _instance;
    public static ProjectManager Instance
    {
        get { return _instance; }
    }

    public ProjectDefinitionCollection m_projectDefinitions;

    public ProjectDefinitionCollection ProjectDefinitionCollection
    {
        get { return m_projectDefinitions; }
    }

    /// <summary>
    /// Effects with no bought and active project have no key here, and GetEffectBonus reports 0 for
    /// them.
    /// </summary>
    private Dictionary<ProjectDefinition.BonusEffect, float> m_bonusEffects = new Dictionary<ProjectDefinition.BonusEffect, float>();

    //=============================================================================
    #region UNITY FUNCTIONS

    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        // Any bonus read before Start finds the table empty and gets 0.
        GenerateBonusEffectDictionary();
    }

    #endregion

    //=============================================================================
    #region PUBLIC FUNCTIONS

    public bool checkIfprojectIsBought(string projectId)
    {
        ProjectPreferenceSerializer state = GetProjectState(projectId);
        return state != null && state.IsBought;
    }

    public bool CheckIfprojectIsActive(string projectId)
    {
        ProjectPreferenceSerializer state = GetProjectState(projectId);
        return state != null && state.IsActive;
    }

    public ProjectBuildState CheckIfProjectCanBeBuild(ProjectDefinition definition)
    {
        if (checkIfprojectIsBought(definition.projectID))
        {
            return ProjectBuildState.ALREADY_BUILD;
        }

        // Equal amounts count as affordable, e.g. 100 resources against a cost of 100 gives
        // BUILDABLE; nothing is spent here.
        if (Preferences.GetTotalResources() >= definition.Cost)
        {
            return ProjectBuildState.BUILDABLE;
        }

        return ProjectBuildState.NOT_ENOUGH_RESOURCES;
    }

    /// <summary>
    /// Rebuilt from the stored states; must run again after a project is bought or toggled.
    /// Projects sharing an effect add up, e.g. two active Coin projects of 0.5 give 1.
    /// </summary>
    public void GenerateBonusEffectDictionary()
    {
        m_bonusEffects.Clear();

        foreach (ProjectDefinition definition in m_projectDefinitions.projectDefinitions)
        {
            // Active alone is not enough, so a stored state that is active but not bought adds
            // nothing.
            if (!checkIfprojectIsBought(definition.projectID) || !CheckIfprojectIsActive(definition.projectID))
            {
                continue;
            }

            float sum;
            // TryGetValue leaves sum at 0 for a missing key, so the first project of an effect
            // sets its intensity and later ones add to it.
            m_bonusEffects.TryGetValue(definition.bonusEffect, out sum);
            m_bonusEffects[definition.bonusEffect] = sum + definition.bonusEffectIntensity;
        }
    }

    public float GetEffectBonus(ProjectDefinition.BonusEffect effect)
    {
        float bonus;
        if (m_bonusEffects.TryGetValue(effect, out bonus))
        {
            return bonus;
        }
        return 0f;
    }

    /// <summary>
    /// The list is built new on each call, in the order of the definition collection.
    /// </summary>
    public List<string> GetActiveProjects()
    {
        List<string> activeProjects = new List<string>();
        foreach (ProjectDefinition definition in m_projectDefinitions.projectDefinitions)
        {
            if (checkIfprojectIsBought(definition.projectID) && CheckIfprojectIsActive(definition.projectID))
            {
                activeProjects.Add(definition.projectID);
            }
        }
        return activeProjects;
    }

    #endregion

    private ProjectPreferenceSerializer GetProjectState(string projectId)
    {
        // Missing and empty entries both mean no state. Each call reads and parses again, so the
        // loops above parse a project's state twice.
        string json = Preferences.GetProjectState(projectId);
        if (string.IsNullOrEmpty(json))
        {
            return null;
        }
        return ProjectPreferenceSerializer.FromJson(json);
    }
}
