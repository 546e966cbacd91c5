/*
 * Exposes the parts of a project detail view as read-only properties over Inspector-assigned
 * fields, so other code can fill the view without searching its hierarchy. Each property returns
 * the serialized reference as it is, and is null if nothing was assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIProjectDetail : MonoBehaviour
{
	
	public Image ProjectImage { get { return m_projectImage; } }

	public Image BonusImage { get { return m_bonusImage; } }

	public Button BuildButton { get { return m_buildButton; } }

	public Button BonusButton { get { return m_bonusButton; } }

	public ButtonStateHandler BonusButtonStateHandler { get { return m_bonusButtonStateHandler; } }

	public Image LockImage { get { return m_lockImage; } }

	public Text ProjectNameText { get { return m_projectNameText; } }

	public IdlePunchAnimation IdlePunchAnimaion { get { return m_idlePunchAnim; } }

	[SerializeField]
	private Image m_projectImage, m_bonusImage, m_bonusStateImage;

	[SerializeField]
	private Button m_buildButton, m_bonusButton;

	[SerializeField]
	private ButtonStateHandler m_bonusButtonStateHandler;

	[SerializeField]
	private Image m_lockImage;

	[SerializeField]
	private Text m_projectNameText;

	[SerializeField]
	private IdlePunchAnimation m_idlePunchAnim;
}
