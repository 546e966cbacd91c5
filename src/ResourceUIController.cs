/*
 * Drives one resource bar: a progress image slid horizontally to show a value out of Max_VALUE,
 * plus an optional indicator that marks a cost on the same scale. The first setData moves only the
 * bar, with an optional delayed eased tween. The project overload compares the value with that
 * project's cost for this material and swaps both sprites to their not-enough variants when the
 * cost is higher.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ResourceUIController : MonoBehaviour {

    public Sprite m_backgroundProgressAvailable;
    public Sprite m_backgroundProgressNotAvailable;

    public Sprite m_markerEnoughResources;
    public Sprite m_markerNotEnoughResources;

    [SerializeField]
    private int Max_VALUE = 100;

    private float m_currentResourceValue;
    private float m_nextResourceValue;
    private bool m_isTweening;
    private float m_tweenDelay;
    private float m_timePerTick;

    public enum TweenType
    {
        FromZero,
        FromCurrent

    }

    public enum MaterialType
    {
        TOOLS,
        SUPPLIES,
        DECORATIONS
    }

    public void setData(float value, TweenType tweenType = TweenType.FromCurrent, float fillTime = 0, float delay = 0, bool smooth = false)
    {
        if (tweenType == TweenType.FromZero)
        {
            // Snaps the bar to the empty position first, so a following smooth tween visibly grows
            // from zero.
            displayData(0);
        }
        displayData((int)value, smooth, fillTime, delay);
    }

    public void setData(float value, ProjectDefinition currentProject, MaterialType materialType)
    {
        // A non-empty saved state for the project is passed on as a cost of 0, which hides the
        // indicator.
        if (Preferences.GetProjectState(currentProject.projectID).Length > 0)
        {
            // The int literal 0 binds to the float cost overload, because there is no implicit
            // conversion from int to bool.
            displayData((int)value, 0);
        }
        else
        {
            switch (materialType)
            {
                case MaterialType.TOOLS:
                    displayData((int)value, (float)currentProject.toolsCost);
                    break;
                case MaterialType.SUPPLIES:
                    displayData((int)value, (float)currentProject.suppliesCost);
                    break;
                case MaterialType.DECORATIONS:
                    displayData((int)value, (float)currentProject.decorationsCost);
                    break;
            }
        }

        m_currentResourceValue = value;
    }

    #region displayStart
    private void displayData(int value, bool smooth = false, float smoothTime = 0, float delay = 0)
    {
        m_progressImage.sprite = m_backgroundProgressAvailable;
        // The value maps linearly onto x from -365 to 315. Mathf.Lerp clamps t, so with Max_VALUE
        // 100 a value of 50 gives -25, and anything over 100 stays at 315.
        float progressPosition = Mathf.Lerp(-365, 315, (float)value / (float)Max_VALUE);
        if (smooth)
        {
            m_progressImage.rectTransform.DOAnchorPos(new Vector2(progressPosition, 0), smoothTime).SetDelay(delay).SetEase(Ease.OutCubic);
        }
        else
        {
            m_progressImage.rectTransform.anchoredPosition = new Vector2(progressPosition, 0);
        }

        m_indicatorImage.enabled = false;
    }

    private void displayData(int value, float cost)
    {
        bool hasCost = (cost > 0);

        m_progressImage.sprite = m_backgroundProgressAvailable;
        m_indicatorImage.sprite = m_markerEnoughResources;

        // Read before the marker is hidden below: a marker that is already visible glides to the
        // new cost, while a newly shown one jumps there and gets a scale punch.
        bool wasShowingCost = m_indicatorImage.enabled;

        // UI Marker
        m_indicatorImage.enabled = false;
        if (hasCost)
        {
            m_indicatorImage.enabled = true;
            // The cost uses its own range, -315 to 350, so a cost of 40 out of 100 lands at -49.
            float resourcePosition = Mathf.Lerp(-315, 350, cost / Max_VALUE);
            if (wasShowingCost)
            {
                m_indicatorImage.rectTransform.DOAnchorPos(new Vector2(resourcePosition, -6), 0.2f).SetEase(Ease.OutBounce);
            }
            else {
                m_indicatorImage.rectTransform.anchoredPosition = new Vector2(resourcePosition, -6);
                m_indicatorImage.rectTransform.DOPunchScale(Vector3.one * 0.2f, 0.2f, 15, 1f);
            }
            
            if (cost > value)
            {
                m_progressImage.sprite = m_backgroundProgressNotAvailable;
                m_indicatorImage.sprite = m_markerNotEnoughResources;
            }
        }

        // UI Current Progress
        float progressPosition = Mathf.Lerp(-365, 315, (float)value / (float)Max_VALUE);
        m_progressImage.rectTransform.DOAnchorPos(new Vector2(progressPosition, 0), 0.2f).SetEase(Ease.OutBounce);
    }
    #endregion

    public Image m_progressImage;
    public Image m_indicatorImage;
    public RectTransform m_boundaryTransform;
}
