using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using DG.Tweening;

/// <summary>
/// The highscore screen: fills its rows with the leaderboard in rank order and hides the rows left
/// over.
/// </summary>
public class HighscoreUIManager : SceneManagerBase
{
    [SerializeField]
    private UIHighscoreElement[] m_HighscoreElements;

    //=============================================================================
    #region UNITY FUNCTIONS

    protected override void Start()
    {
        // Reports the loaded scene, which lets AppStateManager unload the previous one.
        base.Start();

        ActivateScene();
    }

    #endregion

    //=============================================================================
    #region PUBLIC FUNCTIONS

    public void OnBackClicked(RectTransform t)
    {
        t.DOPunchScale(force, duration, vibrato, elasticity);
        SoundManager.Instance.PlaySound("Menu/navigation");
        NotifyAppStateManager();
    }

    #endregion

    protected override void ActivateScene()
    {
        for (int i = 0; i < m_HighscoreElements.Length; i++)
        {
            m_HighscoreElements[i].SetActive(false);
        }

        HighscoreManager.Instance.LoadHighscores(OnScoresLoaded);
    }

    protected override void NotifyAppStateManager()
    {
        AppStateManager.Instance.SetNewState(AppState.MainMenu);
    }

    /// <summary>
    /// A failed load answers null and leaves every row hidden.
    /// </summary>
    private void OnScoresLoaded(IScore[] scores)
    {
        List<IScore> rankedScores = new List<IScore>();
        if (scores != null)
        {
            rankedScores.AddRange(scores);
        }
        rankedScores.Sort((a, b) => a.rank.CompareTo(b.rank));

        // Only as many scores as there are rows are shown, and only their profiles are loaded.
        if (rankedScores.Count > m_HighscoreElements.Length)
        {
            rankedScores.RemoveRange(m_HighscoreElements.Length, rankedScores.Count - m_HighscoreElements.Length);
        }

        string[] userIds = new string[rankedScores.Count];
        for (int i = 0; i < rankedScores.Count; i++)
        {
            userIds[i] = rankedScores[i].userID;
        }

        Social.LoadUsers(userIds, profiles => FillRows(rankedScores, profiles));
    }

    private void FillRows(List<IScore> rankedScores, IUserProfile[] profiles)
    {
        for (int i = 0; i < m_HighscoreElements.Length; i++)
        {
            UIHighscoreElement row = m_HighscoreElements[i];
            if (i >= rankedScores.Count)
            {
                row.SetActive(false);
                continue;
            }

            IScore score = rankedScores[i];
            IUserProfile profile = FindProfile(profiles, score.userID);

            row.RankText.text = score.rank.ToString();
            // Without a loaded profile the user id is the only name there is.
            row.NameText.text = profile != null ? profile.userName : score.userID;
            row.ScoreText.text = NumberFormatter.Format(NumberFormatter.FormatType.N0, score.value);
            row.Profile = profile;
            row.SetActive(true);
        }
    }

    private IUserProfile FindProfile(IUserProfile[] profiles, string userId)
    {
        if (profiles == null)
        {
            return null;
        }

        foreach (IUserProfile profile in profiles)
        {
            if (profile != null && profile.id == userId)
            {
                return profile;
            }
        }
        return null;
    }
}
