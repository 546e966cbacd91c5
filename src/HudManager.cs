/*
 * Drives the in-game HUD. Start caches the game stats, hides the highscore badge, sets the HUD
 * alpha to zero and disables the pause button. Update then rewrites the distance and score text
 * each frame and fires a one-time highscore celebration. startFade runs a coroutine that fades the
 * HUD in and only then re-enables the pause button. HideGameUI and RestartGame switch the HUD
 * object and the pause button off or on together.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class HudManager : MonoBehaviour
{
    public Transform[] debugPanels;

    public Text distanceText;
    public Text scoreText;
    public Text coinsText;
    public Text toolsText;
    public Text suppliesText;
    public Text decorationsText;
    public Text currentSectionText;
    public Text allSectionsText;

    [SerializeField]
    private Image highscoreImage;
    [SerializeField]
    private ParticleSystem m_highscoreParticles;
    [SerializeField]
    private float m_highscoreScaleDuration = 1f;
    [SerializeField]
    private AudioClip m_highscoreClip;

    private GameStatsVO gameStatsReference;
    /// <summary>
    /// Latch so the highscore celebration fires at most once; it is reset only in Start.
    /// </summary>
    private bool m_highscoreClamed;

    public Image m_pauseButtonImageReference;
    public Button m_pauseButtonReference;
    public Image m_scoreImageReference;

    public CanvasGroup m_hudCanvasGroup;

    void Start()
    {
	    gameStatsReference = GameManager.Instance.gameStatsVO;

        m_pauseButtonReference.enabled = false;
        m_highscoreClamed = false;

        highscoreImage.enabled = false;
        // Zero scale lets the DOScale tween in Update grow the badge from nothing to full size.
        highscoreImage.rectTransform.localScale = Vector2.zero;

        m_hudCanvasGroup.alpha = 0;

        if(debugPanels != null)
        {
            foreach(Transform _trans in debugPanels)
            {
                // Debug panels stay active only in development builds or in the editor.
                _trans.gameObject.SetActive(Debug.isDebugBuild || Application.isEditor);
            }
        }
    }

    void Update()
    {
        distanceText.text = "Distanz: " + ((int)gameStatsReference.distance).ToString() + "m";
        scoreText.text = NumberFormatter.Format(NumberFormatter.FormatType.N0, gameStatsReference.Points);

        if(!m_highscoreClamed)
        {
            // The second check skips the celebration while no local highscore has been stored yet
            // (value 0 or less), so a first run never triggers it.
            if(gameStatsReference.Points > Preferences.GetLocalHighScore()
                && Preferences.GetLocalHighScore() > 0)
            {
                m_highscoreClamed = true;
                highscoreImage.enabled = true;

                highscoreImage.rectTransform.DOScale(1f,m_highscoreScaleDuration).SetEase(Ease.OutElastic,1.5f);

                SoundManager.Instance.PlaySound(m_highscoreClip);
                m_highscoreParticles.Play();
            }
        }



	    if (Debug.isDebugBuild) {
		    coinsText.text = "Coins: " + gameStatsReference.coins.ToString ();
		    toolsText.text = "Tools: " + gameStatsReference.tools.ToString ();
		    suppliesText.text = "Supplies: " + gameStatsReference.supplies.ToString ();
		    decorationsText.text = "Decorations: " + gameStatsReference.decorations.ToString ();
		} 

        // This runs every frame once the game is finished, so the pause button stays disabled from
        // then on.
        if(GameManager.Instance.gameState == GameManager.GameState.finished)
        {
            m_pauseButtonReference.enabled = false;

        }
    }


    public void HideGameUI()
    {
        m_pauseButtonReference.enabled = false;
        m_hudCanvasGroup.gameObject.SetActive(false);
    }

    public void RestartGame()
    {
        m_pauseButtonReference.enabled = true;
        m_hudCanvasGroup.gameObject.SetActive(true);
    }

    public void startFade()
    {
        StartCoroutine(Internal_Alpha_FadeIn(1));
    }
    
    public IEnumerator Internal_Alpha_FadeIn(float duration)
    {
        float fadeStarted = Time.time;
        
        // Alpha is the elapsed fraction of the duration; with duration 1, alpha is 0.25 a quarter
        // second in. The loop can end below 1, so alpha is set to full afterwards.
        while (Time.time < fadeStarted + duration)
        {

            float alpha = Mathf.Lerp(0f, 1f, (Time.time - fadeStarted)/duration);
            m_hudCanvasGroup.alpha = alpha;
            yield return null;
        }

        m_pauseButtonReference.enabled = true;
        m_hudCanvasGroup.alpha = 1f;
    }
}
