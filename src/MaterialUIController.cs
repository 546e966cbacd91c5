/*
 * Feeds the player's tools, supplies and decorations counts into three ResourceUIController bars.
 * Start picks the source by app state: pause resources while paused, totals otherwise, and it
 * animates only on game over. Later callers refresh the bars through Fill, either plainly or
 * against a project's costs, which also shows cost markers.
 */
using UnityEngine;

public class MaterialUIController : MonoBehaviour
{
    private ResourcesVO m_playerResources;

    public ResourceUIController m_resourceControllerTools;
    public ResourceUIController m_resourceControllerSupply;
    public ResourceUIController m_resourceControllerDecoration;

    private float m_fillTweanTime = 1.5f;
    private float m_tweanDelay = 0.25f;

    void Start()
    {
        if (AppStateManager.Instance.currentState == AppState.Pause)
        {
            m_playerResources = Preferences.GetPauseResources();
            createData();
        }
        else if (AppStateManager.Instance.currentState == AppState.GameOver)
        {
            m_playerResources = Preferences.GetTotalResources();
            // On game over the bars fill from zero over 1.5 s with eased tweens, staggered by
            // multiples of the delay: tools at 0 s, supplies at 0.25 s and decorations at 0.5 s.
            createData(m_fillTweanTime, m_tweanDelay, true);
        }
        else
        {
            m_playerResources = Preferences.GetTotalResources();
            createData();
        }
    }

    private void createData(float fillTime = 0.0f, float delay = 0.0f, bool smooth = false)
    {
        m_resourceControllerTools.setData(m_playerResources.tools, ResourceUIController.TweenType.FromZero, fillTime, 0 * delay, smooth);
        m_resourceControllerSupply.setData(m_playerResources.supplies, ResourceUIController.TweenType.FromZero, fillTime, 1 * delay, smooth);
        m_resourceControllerDecoration.setData(m_playerResources.decorations, ResourceUIController.TweenType.FromZero, fillTime, 2 * delay, smooth);
    }

    public void Fill(ResourcesVO _rVO)
    {
        m_playerResources = _rVO;
        // With the default smooth of false, FromCurrent places the bars directly instead of
        // tweening them.
        m_resourceControllerTools.setData(m_playerResources.tools, ResourceUIController.TweenType.FromCurrent);
        m_resourceControllerSupply.setData(m_playerResources.supplies, ResourceUIController.TweenType.FromCurrent);
        m_resourceControllerDecoration.setData(m_playerResources.decorations, ResourceUIController.TweenType.FromCurrent);
    }

    public void Fill(ResourcesVO _rVO, ProjectDefinition project)
    {
        m_playerResources = _rVO;
        // Each bar gets its matching cost from the project, so it can show a cost marker and a
        // not-enough sprite.
        m_resourceControllerTools.setData(m_playerResources.tools, project, ResourceUIController.MaterialType.TOOLS);
        m_resourceControllerSupply.setData(m_playerResources.supplies, project, ResourceUIController.MaterialType.SUPPLIES);
        m_resourceControllerDecoration.setData(m_playerResources.decorations, project, ResourceUIController.MaterialType.DECORATIONS);
    }
}
