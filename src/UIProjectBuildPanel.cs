/*
 * Drives the build panel's project hint. A container slides in, its background fades to its
 * authored alpha, and a speech bubble with a localized message scales up. Awake records the layout
 * and hides everything, and FadeInProjectHint resets that hidden state before a coroutine waits
 * and plays a DOTween sequence. FadeOutProjectHint cancels a running fade-in and either disables
 * the component at once or first slides the hint back out. OnDisable cancels and resets the same
 * state.
 */
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class UIProjectBuildPanel : MonoBehaviour
{
	public Image m_projectBackgroundImage;
	public Image m_starImage;
	public Image m_projectImage;
	public Image m_projectImageBought;
	public Image m_bonusIconImage;
	public Image m_bonusIconImageBought;
	public Image m_lockImage;
	public Button m_projectHintButton;
	public Localize m_projectTitle;
	public Localize m_descriptionText;
	public Button m_buildButton;
	public Image m_buildButtonImage;
	public Localize m_buildButtonText;
	public Text BuildButtonText { get { return m_buildButtonTextElement; } }

	public Text DescriptionTextElement { get { return m_descriptionTextElement; } }

	[SerializeField]
	private Text m_buildButtonTextElement, m_descriptionTextElement;

	[SerializeField]
	private Image m_projectHintContainer;

	private RectTransform m_projectHintRect;

	[SerializeField]
	private RectTransform m_zolliContainer;

	[SerializeField]
	private Image m_speechBubbleImage;

	[SerializeField]
	private Text m_speechBubbleText;

	[SerializeField]
	private Image m_zolliImage;

	[SerializeField]
	private float m_waitTime = 2f;

	[SerializeField]
	private float m_slideInDuration = 1.5f;

	[SerializeField]
	private float m_scaleDuration = 0.5f;

	private float m_backgroundAlpha;

	private Vector2 m_startZolliContainerPosition;

	private Vector2 m_startAnchoredPosition;

	private float m_targetXAnchorPos;

	private Coroutine fadeCoroutine;

	private float fadeStarted;

	private Sequence animationSequence;

	void Awake ()
	{
		m_projectHintRect = m_projectHintContainer.GetComponent<RectTransform> ();

		// The authored anchored x is the slide-in target. The start is its mirror, shifted one
		// container width, with the side chosen by the zolli container's anchorMin. For example,
		// target 200 and width 300 give 100 when anchorMin.x is 0 and -500 otherwise.
		m_targetXAnchorPos = m_projectHintRect.anchoredPosition.x;
		m_startZolliContainerPosition = m_zolliContainer.anchoredPosition;

		if (m_zolliContainer.anchorMin.x == 0) {
			m_startAnchoredPosition = new Vector2 (m_targetXAnchorPos * -1f + m_projectHintRect.rect.width, m_projectHintRect.anchoredPosition.y);
		} else {
			m_startAnchoredPosition = new Vector2 (m_targetXAnchorPos * -1f - m_projectHintRect.rect.width, m_projectHintRect.anchoredPosition.y);
		}

		m_projectHintRect.anchoredPosition = m_startAnchoredPosition;

		m_speechBubbleImage.rectTransform.localScale = Vector3.zero;

		// Stores the authored background alpha so the fade-in can restore it, then makes the
		// background transparent.
		m_backgroundAlpha = m_projectHintContainer.color.a;
		m_projectHintContainer.color = new Color (m_projectHintContainer.color.r, m_projectHintContainer.color.g, m_projectHintContainer.color.b, 0f);

		// The hint button stays disabled until a fade-in starts.
		m_projectHintButton.enabled = false;
	}

	public void FadeInProjectHint ()
	{
		m_projectHintButton.enabled = true;
		
		// Resets to the hidden state so a repeated call restarts from the start position.
		m_projectHintContainer.color = new Color (m_projectHintContainer.color.r, m_projectHintContainer.color.g, m_projectHintContainer.color.b, 0f);
		m_speechBubbleImage.rectTransform.localScale = Vector3.zero;
		m_projectHintRect.anchoredPosition = m_startAnchoredPosition;

		m_zolliContainer.anchoredPosition = m_startZolliContainerPosition;

		// FadeOutProjectHint compares against this to tell whether the wait before the slide has
		// passed.
		fadeStarted = Time.time;
		fadeCoroutine = StartCoroutine (FadeInEnumerator ());
	}

	System.Collections.IEnumerator FadeInEnumerator ()
	{
		// Nothing is visible during the first m_waitTime seconds.
		yield return new WaitForSeconds (m_waitTime);

		string loc = Loca.GetLocalizedStringWithParam ("message_zolliProjectHint", "url", "www.game-site.example");
		m_speechBubbleText.text = loc;

		animationSequence = DOTween.Sequence();
		// The steps run one after another: a slide of m_slideInDuration, a 1 s background fade,
		// and a bubble scale of m_scaleDuration with an overshoot ease.
		animationSequence.Append (m_projectHintRect.DOAnchorPos (new Vector2 (m_targetXAnchorPos, m_projectHintRect.anchoredPosition.y), m_slideInDuration, false));
		animationSequence.Append (m_projectHintContainer.DOFade (m_backgroundAlpha, 1f));
		animationSequence.Append (m_speechBubbleImage.rectTransform.DOScale (1f, m_scaleDuration).SetEase(Ease.OutBack));

		// With the default 1.5 s slide, the sound plays 0.8 s into the sequence, while the hint is
		// still sliding.
		yield return new WaitForSeconds (0.8f);

		SoundManager.Instance.PlaySound("Menu/Swipe_Rechts");

		yield return animationSequence.WaitForCompletion ();

		// A null handle tells FadeOutProjectHint and OnDisable that there is no fade-in left to
		// stop.
		fadeCoroutine = null;

	}

	public void FadeOutProjectHint() 
	{
		// The full slide duration is used normally; it is cut to 0.25 s when a running fade-in is
		// interrupted.
		float fadeoutDuration = m_slideInDuration;
		
		m_projectHintButton.enabled = false;

		if (fadeCoroutine != null)
		{
			StopCoroutine (fadeCoroutine);

			// Kill(false) stops the sequence where it is without jumping to its end values.
			animationSequence.Kill (false);

			fadeCoroutine = null;
			fadeoutDuration = .25f;
		}

		// During the wait nothing has appeared yet, so the component is just disabled and
		// OnDisable resets the state.
		if (Time.time < fadeStarted +m_waitTime) {

			disable ();
			return;
		}

		SoundManager.Instance.PlaySound("Menu/Swipe_Rechts");

		Sequence sequence = DOTween.Sequence ();
		// Moves the zolli container to the hint's start x. The fade then takes 0.67 of the slide
		// time, so a 1.5 s slide gives a fade of about 1 s.
		sequence.Append (m_zolliContainer.DOAnchorPos (new Vector2 (m_startAnchoredPosition.x, m_zolliContainer.anchoredPosition.y), fadeoutDuration, false));
		sequence.Append (m_projectHintContainer.DOFade (0f, fadeoutDuration*.67f));
		// Disabling at the end runs OnDisable, which snaps position, scale and alpha back to
		// hidden.
		sequence.OnComplete (() => {
			disable ();
		});
	}

	void disable() 
	{
		enabled = false;
	}
	
	void OnEnable ()
	{
		m_projectHintContainer.gameObject.SetActive (true);
	}

	void OnDisable ()
	{
		if (fadeCoroutine != null)
		{
			StopCoroutine (fadeCoroutine);

			animationSequence.Kill (false);

			fadeCoroutine = null;
		}

		m_projectHintRect.anchoredPosition = m_startAnchoredPosition;
		// The zolli container's x is set to 0 here; FadeInProjectHint restores the position
		// recorded in Awake.
		m_zolliContainer.anchoredPosition = new Vector2 (0f, m_zolliContainer.anchoredPosition.y);

		m_speechBubbleImage.rectTransform.localScale = Vector3.zero;
		m_projectHintContainer.color = new Color (m_projectHintContainer.color.r, m_projectHintContainer.color.g, m_projectHintContainer.color.b, 0f);
	}
}
