using UnityEngine;

public class ProjectDefinition : ScriptableObject
{

    /// <summary>
    /// Unity stores enum fields by value, so reordering members changes saved assets. None is not
    /// first, which is why bonusEffect sets it explicitly.
    /// </summary>
    public enum BonusEffect
    {
        Acceleration,
        Coin,
        Material,
        None,
        Stock,
        Stumble
    }

    /// <summary>
    /// The project ID.
    /// </summary>
    [ShowOnly]
    public string projectID;

    /// <summary>
    /// The project Localisation key.
    /// </summary>
    public string projectNameLocaKey;

    /// <summary>
    /// Money for Supplies need to build this project.
    /// </summary>
    public float suppliesCost;

    /// <summary>
    /// Money for Tools need to build this project.
    /// </summary>
    public float toolsCost;

    /// <summary>
    /// Money for Decoration need to build this project.
    /// </summary>
    public float decorationsCost;

    /// <summary>
    /// Project Bonus effect key.
    /// </summary>
    public string bonusEffektDescriptionLocaKey;

    /// <summary>
    /// Bonus effect for play and project.
    /// </summary>
    public BonusEffect bonusEffect = BonusEffect.None;

    /// <summary>
    /// The normal project image for the game map.
    /// </summary>
    public Sprite projectImage;

    /// <summary>
    /// The locked project image for the game map.
    /// </summary>
    public Sprite projectImageLocked;

    /// <summary>
    /// Small image of bonus effect if project is already unlocked.
    /// </summary>
    public Sprite bonusIconEnabled;

    /// <summary>
    /// Small image of bonus effect if project is not unlocked.
    /// </summary>
    public Sprite bonusIconDisabled;

    /// <summary>
    /// The preview image for the game map.
    /// </summary>
    public Sprite previewImage;

    /// <summary>
    /// The locked preview image.
    /// </summary>
    public Sprite previewImageLocked;

    /// <summary>
    /// For highscore scene. Large image with more build info.
    /// </summary>
    public Sprite largeProjectImage;

    /// <summary>
    /// Intensity of the bonus effect in percent.
    /// </summary>
    public float bonusEffectIntensity = 1.0f;



    /// <summary>
    /// Calculated Property. Check if the user can buy this project.
    /// </summary>
    public bool IsAvailable
    {
        // True only when every resource covers its cost and no project state is stored yet. E.g.
        // cost (10, 5, 0) with totals (12, 5, 3) is available; totals (12, 4, 30) are not, tools
        // are short.
        get
        {
            // Get the total resource amount of this user.
            ResourcesVO totalResources = Preferences.GetTotalResources();

            // check if the resources are greater than this project costs and if this project is not unlocked already.
            if (totalResources >= Cost && Preferences.GetProjectState(this.projectID).Length <= 0)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Helper method to get all project costs as object in one step.
    /// </summary>
    public ResourcesVO Cost
    {
        // Built fresh on each read from supplies, tools and decorations in the constructor's
        // order.
        get
        {
            return new ResourcesVO(suppliesCost, toolsCost, decorationsCost);
        }
    }


}
