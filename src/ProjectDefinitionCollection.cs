/*
 * Holds a list of project definitions assigned in the inspector and answers lookups over it:
 * whether any definition is available, and the first definition matching a given ID or bonus
 * effect. Each lookup scans the list in order, so when entries share an ID or effect, the earlier
 * one wins.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProjectDefinitionCollection : MonoBehaviour
{
    public List<ProjectDefinition> projectDefinitions;

    /// <summary>
    /// Stops at the first available definition; an empty list yields false.
    /// </summary>
    public bool IsProjectAvailable { get { for (int i = 0; i < projectDefinitions.Count; i++) { if (projectDefinitions[i].IsAvailable) { return true; } } return false; } }

    /// <summary>
    /// Returns null when the list is empty or nothing matches.
    /// </summary>
    public ProjectDefinition GetDefinitionById(string projectId)
    {
        if (projectDefinitions.Count > 0)
        {
            foreach (ProjectDefinition pd in projectDefinitions)
            {
                if (pd.projectID.Equals(projectId))
                {
                    return pd;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Compares with Equals on the enum value, returning the first match or null.
    /// </summary>
    public ProjectDefinition GetDefinitionByEffect(ProjectDefinition.BonusEffect effect)
    {
        if (projectDefinitions.Count > 0)
        {
            foreach (ProjectDefinition pd in projectDefinitions)
            {
                if (pd.bonusEffect.Equals(effect))
                {
                    return pd;
                }
            }
        }

        return null;
    }
}
