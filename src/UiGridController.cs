/*
 * Finds the UiGridScrollView components below this object and feeds them player resources. Start
 * picks the resource source and animation from the current app state. The Fill overloads push new
 * values, or a project's costs, to all views.
 */
using DG.Tweening;
using UnityEngine;

public class UiGridController : MonoBehaviour {
	
	private ResourcesVO m_playerResources;

	private UiGridScrollView[] m_gridScrollViews;

    private float m_fillTweanTime = 4;
    private float m_tweanDelay = 0.75f;
	
	void Start () {

		m_gridScrollViews = transform.GetComponentsInChildren<UiGridScrollView> ();

		// Pause shows the paused run's resources and GameOver shows totals. GameOver counts up
		// from zero over 4 s, with each view starting 0.75 s after the previous one. Other states
		// show totals at once.
		if (AppStateManager.Instance.currentState == AppState.Pause)
		{
			m_playerResources = Preferences.GetPauseResources ();
			createData ();

		} else if (AppStateManager.Instance.currentState == AppState.GameOver) {
			m_playerResources = Preferences.GetTotalResources ();
            createData (m_fillTweanTime, m_tweanDelay, true);

		} else {
			m_playerResources = Preferences.GetTotalResources ();
			createData ();
		}
	}

    private void createData(float fillTime = 0, float delay = 0, bool smooth = false)
    {
        if (m_gridScrollViews.Length > 0)
        {
            for (int i = 0; i < m_gridScrollViews.Length; i++)
            {
                // With a delay of 0.75, views 0, 1 and 2 start after 0, 0.75 and 1.5 s.
                m_gridScrollViews[i].setData(m_playerResources, UiGridScrollView.TweenType.FromZero, fillTime, i * delay, smooth);
            }
        }
    }

	public void Fill(ResourcesVO _rVO) {

		// Views are looked up again so that ones added since Start are included.
		m_gridScrollViews = transform.GetComponentsInChildren<UiGridScrollView> ();

		if (m_gridScrollViews.Length > 0) {
			for (int i = 0; i < m_gridScrollViews.Length; i++) {
			       m_gridScrollViews[i].setData(_rVO, UiGridScrollView.TweenType.FromCurrent);
			}
		}
	}

	public void Fill(ResourcesVO _rVO, ProjectDefinition project) {

		m_gridScrollViews = transform.GetComponentsInChildren<UiGridScrollView> ();

		if (m_gridScrollViews.Length > 0) {
			for (int i = 0; i < m_gridScrollViews.Length; i++) {
				 m_gridScrollViews[i].setData(_rVO, project);
			}
		}
	}
}
