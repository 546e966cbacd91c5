using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Keeps the local highscore and, while online features are on, reports it to the leaderboard
/// GPSIds.leaderboard_high_scores through Unity's Social API.
/// </summary>
public class HighscoreManager : MonoBehaviour
{
    private static HighscoreManager _instance;
    public static HighscoreManager Instance
    {
        get { return _instance; }
    }

    private bool m_OnlineFeaturesEnabled;

    /// <summary>
    /// Remembered in Preferences, so the next start knows whether the player signed in before.
    /// </summary>
    public bool OnlineFeaturesEnabled
    {
        get { return m_OnlineFeaturesEnabled; }
        set
        {
            m_OnlineFeaturesEnabled = value;
            Preferences.SetSocialApiAutoAuthorize(value);
        }
    }

    //=============================================================================
    #region UNITY FUNCTIONS

    void Awake()
    {
        _instance = this;
        m_OnlineFeaturesEnabled = Preferences.GetSocialApiAutoAuthorize();
    }

    #endregion

    //=============================================================================
    #region PUBLIC FUNCTIONS

    /// <summary>
    /// A failed or refused sign-in turns the online features off.
    /// </summary>
    public void StartAuthenticationFlow()
    {
        Social.localUser.Authenticate(OnAuthenticated);
    }

    /// <summary>
    /// Only a score above the stored local highscore counts; a lower or equal one changes nothing.
    /// </summary>
    public void SetNewHighScore(int score)
    {
        if (score <= Preferences.GetLocalHighScore())
        {
            return;
        }

        Preferences.SetLocalHighscore(score);

        if (OnlineFeaturesEnabled)
        {
            Social.ReportScore(score, GPSIds.leaderboard_high_scores, OnScoreReported);
        }
    }

    public void LoadHighscores(System.Action<IScore[]> callback)
    {
        Social.LoadScores(GPSIds.leaderboard_high_scores, callback);
    }

    #endregion

    private void OnAuthenticated(bool success)
    {
        Debug.Log("Social authentication " + (success ? "succeeded" : "failed"));
        OnlineFeaturesEnabled = success;
    }

    private void OnScoreReported(bool success)
    {
        Debug.Log("Highscore report " + (success ? "succeeded" : "failed"));
    }
}
