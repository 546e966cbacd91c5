/*
 * Slides a UI element from where it starts toward a point past the edge of its parent, along one
 * axis. Start caches the rects and the start position, and computes the target once. Each frame,
 * Update eases the element toward the target. When the element is within 2 units of the target on
 * the moving axis, Update hides its Image, puts it back at the start and counts down before
 * showing it and sliding again. Unscaled time is used, so the loop keeps running while
 * Time.timeScale is 0.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MoveElementToPosition : MonoBehaviour
{
    public enum Axis { x,y};
    public enum MoveTo { start,end};
    public Axis axis = Axis.x;
    public MoveTo moveTo = MoveTo.start;
    [SerializeField]
    private Image m_image;
    public float stepTimeScale = 0.4f;
    /// <summary>
    /// Seconds of unscaled time the element stays hidden at its start position before the next
    /// slide begins.
    /// </summary>
    private float m_waitTillReplayAnimation = 3f;
    private bool m_shallPlayAnimation = true;
    private Vector2 targetPosition;
    private RectTransform m_parentRect;
    private RectTransform m_rectTransform;
    private Vector2 m_startAnchoredPosition;
    /// <summary>
    /// Input to SmoothStep. It grows by stepTimeScale per unscaled second, so at the default 0.4 it
    /// reaches 1 after 2.5 seconds; from then on SmoothStep clamps it and the per-frame lerp
    /// fraction stays at 0.7.
    /// </summary>
    private float m_calculatedTimeStep;
    private float m_replayTimer;
    private float absoluteValue;

    private void Start()
    {
        m_parentRect = transform.parent.GetComponent<RectTransform>();
        m_rectTransform = transform.GetComponent<RectTransform>();
        m_startAnchoredPosition = m_rectTransform.anchoredPosition;
        targetPosition = SmoothStepVector(m_rectTransform.anchoredPosition, axis,moveTo);
    }

    private void OnDisable()
    {
        // Only the position is restored; the image's enabled state, the replay timer and the step
        // value carry over to the next enable.
        m_rectTransform.anchoredPosition = m_startAnchoredPosition;
    }

    private void Update()
    {
        if(m_shallPlayAnimation == false)
        {
            // Waiting phase: the element sits hidden at the start until the timer drops below
            // zero, then the next frame starts sliding again.
            m_replayTimer -= Time.unscaledDeltaTime;
            if (m_replayTimer < 0)
            {
                m_image.enabled = true;
                m_shallPlayAnimation = true;
            }
            return;
        }

        m_calculatedTimeStep += stepTimeScale * Time.unscaledDeltaTime;
        // Each frame covers a fraction of the remaining distance, so the element eases in; for
        // example, at step 0.5 the fraction is 0.7 × (3·0.25 − 2·0.125) = 0.35.
        m_rectTransform.anchoredPosition = Vector2.Lerp(m_rectTransform.anchoredPosition, targetPosition, Mathf.SmoothStep(0f, 0.7f, m_calculatedTimeStep));
        if (axis == Axis.x)
            absoluteValue = Mathf.Abs(targetPosition.x - m_rectTransform.anchoredPosition.x);
        else
            absoluteValue = Mathf.Abs(targetPosition.y - m_rectTransform.anchoredPosition.y);
        // Only the moving axis is compared, and 2 units serves as the arrival tolerance because a
        // fractional lerp closes in on the target without landing on it exactly.
        if (absoluteValue <= 2f)
        {
            m_image.enabled = false;
            m_rectTransform.anchoredPosition = m_startAnchoredPosition;
            m_replayTimer = m_waitTillReplayAnimation;
            m_shallPlayAnimation = false;
            m_calculatedTimeStep = 0;
        }
    }

    /// <summary>
    /// Places the moving coordinate one parent size plus one element size from the anchor origin
    /// and keeps the other coordinate; for example, a parent width of 800 and an element width of
    /// 100 give x = 900 for end and −900 for start.
    /// </summary>
    Vector2 SmoothStepVector(Vector3 vector,Axis _axis,MoveTo _moveTo)
    {
        if(_axis == Axis.x)
        {
            if(moveTo == MoveTo.end)
                vector = new Vector3(m_parentRect.rect.width + m_rectTransform.rect.width , vector.y);
            else
                vector = new Vector3(-1 * (m_parentRect.rect.width + m_rectTransform.rect.width), vector.y);
        }
        else if (axis == Axis.y)
        {
            if(moveTo == MoveTo.end)
                vector = new Vector3(vector.x, m_parentRect.rect.height + m_rectTransform.rect.height);
            else
                vector = new Vector3(vector.x, -1 * (m_parentRect.rect.height + m_rectTransform.rect.height));
        }
        return vector;
    }

}
