using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Two-state button (e.g. music on/off): the enabled and disabled looks each come with their own
/// pressed sprite. The "active" marker is a separate image, independent of the enabled state.
/// </summary>
public class ButtonStateHandler : MonoBehaviour
{
    [SerializeField]
    private Button m_Button;
    [SerializeField]
    private Image m_ButtonImage;
    [SerializeField]
    private Image m_ActiveImage;

    [SerializeField]
    private Sprite m_EnabledSprite;
    [SerializeField]
    private Sprite m_EnabledPressedSprite;
    [SerializeField]
    private Sprite m_DisabledSprite;
    [SerializeField]
    private Sprite m_DisabledPressedSprite;

    private bool m_IsEnabled = true;

    #region PROPERTIES

    public bool IsEnabled
    {
        get { return m_IsEnabled; }
        set
        {
            m_IsEnabled = value;
            ApplyState();
        }
    }

    public bool IsActive
    {
        get { return m_ActiveImage.enabled; }
        set { m_ActiveImage.enabled = value; }
    }

    #endregion

    #region PUBLIC FUNCTIONS

    public void OnClick()
    {
        IsEnabled = !IsEnabled;
    }

    public void SetButtonSprites(Sprite enabled, Sprite enabledPressed, Sprite disabled, Sprite disabledPressed)
    {
        m_EnabledSprite = enabled;
        m_EnabledPressedSprite = enabledPressed;
        m_DisabledSprite = disabled;
        m_DisabledPressedSprite = disabledPressed;
        ApplyState();
    }

    #endregion

    private void ApplyState()
    {
        m_ButtonImage.sprite = m_IsEnabled ? m_EnabledSprite : m_DisabledSprite;

        // SpriteState is a struct: the edited copy only takes effect once assigned back.
        SpriteState spriteState = m_Button.spriteState;
        spriteState.pressedSprite = m_IsEnabled ? m_EnabledPressedSprite : m_DisabledPressedSprite;
        m_Button.spriteState = spriteState;
    }
}
