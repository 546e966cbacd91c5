// Stand-in for Unity UI's UnityEngine.UI components: data only, no layout or drawing.
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField]
        Color m_Color = Color.white;

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }

    public class Text : MaskableGraphic
    {
        [SerializeField]
        string m_Text = "";

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }

    public struct SpriteState
    {
        public Sprite pressedSprite;
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField]
        bool m_Interactable = true;
        public Graphic targetGraphic;
        public SpriteState spriteState;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public Image image
        {
            get { return targetGraphic as Image; }
        }

        /// <summary>
        /// Interactable itself and under no CanvasGroup that blocks interaction.
        /// </summary>
        public virtual bool IsInteractable()
        {
            if (!m_Interactable)
                return false;
            // Unity stops this upward walk at a CanvasGroup that has ignoreParentGroups set; here
            // every enabled CanvasGroup up to the root is checked, and any one that is not
            // interactable blocks.
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled)
                {
                    if (!group.interactable)
                        return false;
                }
            }
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [System.Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Unity also returns early unless the left button was used; here a click with any
            // button invokes onClick.
            if (IsActive() && IsInteractable())
                onClick.Invoke();
        }
    }

    /// <summary>
    /// A drag moves the normalised position by the dragged distance over the content's hidden width, and
    /// velocity follows the drag; there is no inertial movement.
    /// </summary>
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content;
        public bool horizontal = true;
        public bool vertical = true;
        public bool inertia = true;
        public float decelerationRate = 0.135f;

        Vector2 m_Normalized;
        Vector2 m_Velocity;
        bool m_Dragging;

        public Vector2 velocity
        {
            get { return m_Velocity; }
        }

        public float horizontalNormalizedPosition
        {
            get { return m_Normalized.x; }
            set { m_Normalized.x = Mathf.Clamp01(value); }
        }

        public float verticalNormalizedPosition
        {
            get { return m_Normalized.y; }
            set { m_Normalized.y = Mathf.Clamp01(value); }
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            m_Dragging = true;
            m_Velocity = Vector2.zero;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            RectTransform view = (RectTransform)transform;
            Vector2 hidden = content != null ? content.rect.size - view.rect.size : Vector2.zero;
            if (horizontal && hidden.x > 0f)
                horizontalNormalizedPosition -= eventData.delta.x / hidden.x;
            if (vertical && hidden.y > 0f)
                verticalNormalizedPosition -= eventData.delta.y / hidden.y;
            float dt = Time.unscaledDeltaTime > 0f ? Time.unscaledDeltaTime : 1f / 60f;
            m_Velocity = new Vector2(horizontal ? eventData.delta.x / dt : 0f, vertical ? eventData.delta.y / dt : 0f);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            m_Dragging = false;
        }

        void LateUpdate()
        {
            if (m_Dragging)
                return;
            m_Velocity = inertia ? m_Velocity * Mathf.Pow(decelerationRate, Time.unscaledDeltaTime) : Vector2.zero;
            // Unity zeroes each axis on its own once that axis's speed is under 1; here both axes
            // are zeroed together only when the whole speed is under 1, so (0.8, 50) keeps its
            // small x part.
            if (m_Velocity.sqrMagnitude < 1f)
                m_Velocity = Vector2.zero;
        }
    }

    public class CanvasScaler : UIBehaviour { }

    public abstract class LayoutGroup : UIBehaviour { }

    public class VerticalLayoutGroup : LayoutGroup { }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint
        {
            Flexible = 0,
            FixedColumnCount = 1
        }

        public Vector2 cellSize = new Vector2(100f, 100f);
        public Vector2 spacing = Vector2.zero;
        public Constraint constraint = Constraint.Flexible;
        public int constraintCount = 2;
    }
}
