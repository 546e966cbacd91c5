/*
 * Wraps Inspector-assigned references for one project overview entry in read-only properties, so
 * other code can set its images, text and click handling.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIProjectOverview : MonoBehaviour
{	
	public Image BackgroundImage { get { return m_backgroundImage; } }
	public Image LockedImage { get { return m_lockedImage; } }
	public Text ProjectText { get { return m_projectText; } }
	public ContentStepClickHandler ClickHandler { get { return m_clickHandler; } }

	[SerializeField]
	private Image m_backgroundImage;

	[SerializeField]
	private Image m_lockedImage;

	[SerializeField]
	private Text m_projectText;

	[SerializeField]
	private ContentStepClickHandler m_clickHandler;
}
