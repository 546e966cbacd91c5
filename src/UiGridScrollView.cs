/*
 * Shows one resource type as a row of ResourceRenderer children, each holding up to Max_VALUE
 * units. With a fill time, setData starts a count toward the new value that Update advances one
 * unit per tick; without one, the value jumps straight there. The project overload shows the
 * player's amount with renderers locked by the project's cost, unless the project has a stored
 * state.
 */
using UnityEngine;


public class UiGridScrollView : MonoBehaviour {

    private ResourceRenderer[] resources = null;
    [SerializeField]
    private int Max_VALUE = 10;
    [SerializeField]
    private ScrollViewContentFitter m_contentFitter;


	[SerializeField]
	private MaterialType m_materialType;	

	/// <summary>
	/// Selects which ResourcesVO field this view reads.
	/// </summary>
	public enum MaterialType {TOOLS, SUPPLIES, DECORATIONS}

	public void setData(ResourcesVO resources, TweenType tweenType = TweenType.FromCurrent, float fillTime = 0f, float delay = 0f, bool smooth = false) {


		switch (m_materialType) {
		case MaterialType.TOOLS:
                m_nextResourceValue = resources.tools;
			break;
		case MaterialType.SUPPLIES:
                m_nextResourceValue = resources.supplies;
			break;
		case MaterialType.DECORATIONS:
                m_nextResourceValue = resources.decorations;
			break;
		} 

        // The value moves one unit per tick, so a tick lasts fillTime divided by the distance.
        // FromZero with fillTime 4 and a target of 20 gives 0.2 s per tick.
        if (fillTime > 0)
        {
            m_isTweening = true;
            // m_tweenDelay serves first as the start delay and then as the countdown to each next
            // tick.
            m_tweenDelay = delay;
            if (tweenType == TweenType.FromZero)
            {
                m_timePerTick = fillTime / m_nextResourceValue;
                m_currentResourceValue = 0;
            } else
            {
                m_timePerTick = fillTime / Mathf.Abs(m_nextResourceValue - m_currentResourceValue);
            }
        } else
        {
            m_currentResourceValue = m_nextResourceValue;
        }

        // Draws the starting value now; during a count, Update redraws after each tick.
        displayData((int)m_currentResourceValue, smooth, m_timePerTick);


	}

	public void setData(ResourcesVO resources, ProjectDefinition currentProject) {

		// A non-empty project state from Preferences means no cost is shown, so every renderer is
		// drawn unlocked.
		if (Preferences.GetProjectState(currentProject.projectID).Length > 0) {
			switch (m_materialType) {
			case MaterialType.TOOLS:
				displayData((int)resources.tools, 0f);
				break;
			case MaterialType.SUPPLIES:
				displayData((int)resources.supplies, 0f);
				break;
			case MaterialType.DECORATIONS:
				displayData((int)resources.decorations, 0f);
				break;
			}
		} else {
			switch (m_materialType) {
			case MaterialType.TOOLS:
				displayData((int)resources.tools, (int)currentProject.toolsCost);
				break;
			case MaterialType.SUPPLIES:
				displayData((int)resources.supplies, (int)currentProject.suppliesCost);
				break;
			case MaterialType.DECORATIONS:
				displayData((int)resources.decorations, (int)currentProject.decorationsCost);
				break;
			}
		}
	}

    private float m_currentResourceValue, m_nextResourceValue;
    private bool m_isTweening;
    private float m_tweenDelay;
    private float m_timePerTick;

    // Update is called once per frame
    void Update()
    {
        
        if (m_isTweening)
        {
            if (m_tweenDelay > 0)
            {
                m_tweenDelay -= Time.deltaTime;
            }

            // Once the countdown reaches zero, adding m_timePerTick keeps any overshoot, so ticks
            // average m_timePerTick. Only one unit moves per frame, so ticks shorter than a frame
            // fall back to the frame rate.
            if (m_tweenDelay <= 0)
            {
                if (m_currentResourceValue > m_nextResourceValue)
                {
                    m_currentResourceValue--;
                } else if (m_currentResourceValue < m_nextResourceValue)
                {
                    m_currentResourceValue++;
                }

                if (m_currentResourceValue == m_nextResourceValue)
                {
                    m_isTweening = false;
                } else
                {
                    m_tweenDelay += m_timePerTick;
                }

                displayData((int)m_currentResourceValue, true, m_timePerTick);
            }
        }
    }


    private void Awake()
    {
        // Renderers are collected in Awake; both displayData overloads walk this array.
        resources = transform.GetComponentsInChildren<ResourceRenderer>();
    }
    /// <summary>
    /// Spreads value across the renderers in order, each taking up to Max_VALUE. With Max_VALUE 10
    /// and value 25 over four renderers, they show 10, 10, 5 and 0.
    /// </summary>
    private void displayData(int value, bool smooth = false, float smoothTime = 0f)
    {
        for (int i = 0; i < resources.Length; i++)
        {
            ResourceRenderer r = resources[i];
            if (value >= Max_VALUE)
            {
                r.displayData(Max_VALUE, Max_VALUE, false, smooth, smoothTime);
                value -= Max_VALUE;
            }
            else if (value > 0)
            {
                r.displayData(value, Max_VALUE, false, smooth, smoothTime);
                value -= value;
            }
            else if (value <= 0)
            {
                r.displayData(0, Max_VALUE, false, smooth, smoothTime);
            }
        }
    }

    /// <summary>
    /// Fills like the other overload and also locks each renderer while a full Max_VALUE of cost
    /// remains. With cost 25 and Max_VALUE 10, the first two renderers lock and the rest stay open,
    /// so a remainder below Max_VALUE locks nothing.
    /// </summary>
    private void displayData(int value, float cost)
    {
        for (int i = 0; i < resources.Length; i++)
        {
            ResourceRenderer r = resources[i];
            bool lockRenderer = false;
            if (cost >= Max_VALUE)
            {
                cost -= Max_VALUE;
                lockRenderer = true;
            }
            else
            {
                cost = 0;
                lockRenderer = false;
            }
            if (value >= Max_VALUE)
            {
                r.displayData(Max_VALUE, Max_VALUE, lockRenderer, false, 0);
                value -= Max_VALUE;
            }
            else if (value > 0)
            {
                r.displayData(value, Max_VALUE, lockRenderer, false, 0);
                value -= value;
            }
            else if (value <= 0)
            {
                r.displayData(0, Max_VALUE, lockRenderer, false, 0);
            }
        }
    }

    public enum TweenType { FromZero, FromCurrent,  }
}
