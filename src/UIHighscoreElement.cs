/*
 * Displays one highscore row and exposes its text and image parts. Once it is given a profile,
 * Update polls until the profile's image is available, then builds the account sprite from the
 * whole texture with a centered pivot.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

public class UIHighscoreElement : MonoBehaviour {
	[SerializeField] private Text m_NameText;
	public Text NameText { get { return m_NameText;} }
	[SerializeField] private Text m_RankText;
	public Text RankText { get { return m_RankText; } }
	[SerializeField] private Text m_ScoreText;
	public Text ScoreText{ get { return m_ScoreText; } }
	[SerializeField] private Image m_AccountImage;
	public Image AccountImage{ get { return m_AccountImage; } }
	[SerializeField] private Image m_Background;
	public Image Background { get { return m_Background; } }

	private IUserProfile m_profile = null;
	public IUserProfile Profile {set{m_profile = value;}}

	/// <summary>
	/// This flag is never set back to true, so the sprite is built at most once per instance.
	/// </summary>
	private bool checkImageReference = true;

	void Update() {
		if (checkImageReference && m_profile != null) {
			if(m_profile.image != null) {
				// Here we create a new sprite with the same sizes as the texture.
				m_AccountImage.sprite = Sprite.Create(m_profile.image, new Rect(0f,0f,m_profile.image.width, m_profile.image.height), new Vector2(0.5f,0.5f));
				checkImageReference = false;
			}
		}
	}

	/// <summary>
	/// Toggles the components rather than the GameObject, so Update keeps polling while the row is
	/// hidden.
	/// </summary>
	public void SetActive(bool active) {
		m_NameText.enabled = active;
		m_RankText.enabled = active;
		m_ScoreText.enabled = active;
		m_AccountImage.enabled = active;
		m_Background.enabled = active;
	}
}
