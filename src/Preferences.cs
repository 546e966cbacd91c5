/*
 * Static access layer over PlayerPrefs for one game: key names, defaults, and typed read/write
 * helpers for project state, cumulative resources, last-run stats, the tutorial flag, audio
 * settings, the local highscore and a social login flag. The resource and stats getters refill
 * shared static objects on each call and return them, so every caller holds the same instance and
 * sees it change on the next get. Most setters call PlayerPrefs.Save straight away.
 */
using UnityEngine;

public class Preferences : MonoBehaviour
{
    /// <summary>
    /// Key names under which values are stored; changing a string orphans the values already saved
    /// under the old one.
    /// </summary>
    public const string HasTutorialBeenCompleted = "HasTutorialBeenCompleted";
	public const string SoundVolume = "SoundVolume";
	public const string MusicVolume = "MusicVolume";

	//LAST RUN
	public const string lastRunGameStatsPoints = "lastRunGameStatsPoints";
	public const string lastRunGameStatsPointsBase = "lastRunGameStatsPointsBase";
	public const string lastRunGameStatsDistance = "lastRunGameStatsDistance";
	public const string lastRunGameStatsCoins = "lastRunGameStatsCoins";

	public const string lastRunGameStatsTools = "lastRunGameStatsTools";
	public const string lastRunGameStatsSupplies = "lastRunGameStatsSupplies";
	public const string lastRunGameStatsDecorations = "lastRunGameStatsDecorations";

	//Collected Resources
	public const string resourcesTools = "resourcesTools";
	public const string resourcesSupplies = "resourcesSupplies";
	public const string resourcesDecorations = "resourcesDecorations";

	public const string musicMuted = "musicMuted";
	public const string sfxMuted = "sfxMuted";

	public const string localHighscore = "localHighscore";

	public const string socialApiAutoAuthorize = "socialApiAutoAuthorize";

    // values
    public const float defaultSoundVolume = 1f;
	public const float defaultMusicVolume = 1f;

    public const int defaultHasTutorialBeenCompleted = 0;

	/// <summary>
	/// Shared cached instances returned by the getters below; they are overwritten in place, so a
	/// caller that wants a snapshot must copy the values.
	/// </summary>
	private static GameStatsVO lastRunGameStats;
	private static ResourcesVO resources;

	private static ResourcesVO pauseResources;

    public static bool CheckIfProjectIsBought(string projectIdentifier)
    {
        // A missing key reads as 0, so an unknown project counts as not bought.
        return PlayerPrefs.GetInt(projectIdentifier, 0) > 0;
    }

	public static void SetProjectState(string projectId, string value)
	{
        PlayerPrefs.SetString(projectId,value);
        PlayerPrefs.Save();
	}

	public static string GetProjectState(string projectId)
	{
		// Returns an empty string when nothing is stored for the id.
		return PlayerPrefs.GetString(projectId);
	}

	public static void UpdateProjectState(string projectId, string value)
    {
        // Deleting first leaves the same stored string as SetProjectState would.
        PlayerPrefs.DeleteKey(projectId);
		PlayerPrefs.SetString(projectId, value);
        PlayerPrefs.Save();
    }
    #region ResourcesVO
    // get the permanent resources over all runds from preferences
    public static ResourcesVO GetTotalResources()
    {
		if (resources == null)
		{
			resources = new ResourcesVO();
		}
		resources.tools = PlayerPrefs.GetFloat(resourcesTools, 0.0f);
		resources.supplies = PlayerPrefs.GetFloat(resourcesSupplies, 0.0f);
		resources.decorations = PlayerPrefs.GetFloat(resourcesDecorations, 0.0f);
		return resources;
    }
	//Adds the last run resources to the sum of them
	public static void AddTotalResources(GameStatsVO lastRun)
	{
		// Read-modify-write per resource; for example, stored tools 10 plus lastRun.tools 3 saves
		// 13.
		PlayerPrefs.SetFloat (resourcesTools, PlayerPrefs.GetFloat (resourcesTools,0.0f) + lastRun.tools);
		PlayerPrefs.SetFloat (resourcesSupplies, PlayerPrefs.GetFloat (resourcesSupplies,0.0f) + lastRun.supplies);
		PlayerPrefs.SetFloat (resourcesDecorations, PlayerPrefs.GetFloat (resourcesDecorations,0.0f) + lastRun.decorations);
		PlayerPrefs.Save ();
	}
	//Removes resources from the sum of them
	public static void SubstractFromTotalResources(ResourcesVO res)
	{
		// No lower bound is applied, so stored tools 5 minus 8 saves −3.
		PlayerPrefs.SetFloat (resourcesTools, PlayerPrefs.GetFloat (resourcesTools,0.0f) - res.tools);
		PlayerPrefs.SetFloat (resourcesSupplies, PlayerPrefs.GetFloat (resourcesSupplies,0.0f) - res.supplies);
		PlayerPrefs.SetFloat (resourcesDecorations, PlayerPrefs.GetFloat (resourcesDecorations,0.0f) - res.decorations);
		PlayerPrefs.Save ();
	}
	// get the permanent resources over all rounds added with last rund ones from preferences 
	public static ResourcesVO GetPauseResources()
	{
		if (pauseResources == null)
		{
			pauseResources = new ResourcesVO();
		}
		// Also refreshes the shared lastRunGameStats and resources objects as a side effect.
		lastRunGameStats = GetLastRunGameStats();
		resources = GetTotalResources();
		// The sum exists only in memory; for example, total tools 10 plus last-run tools 4 gives
		// 14, and nothing is saved.
		pauseResources.tools = resources.tools + lastRunGameStats.tools;
		pauseResources.supplies = resources.supplies + lastRunGameStats.supplies;
		pauseResources.decorations = resources.decorations + lastRunGameStats.decorations;
		return pauseResources;
	}
	#endregion
	#region GameStats

	public static GameStatsVO GetLastRunGameStats()
	{
		if (lastRunGameStats == null)
		{
			lastRunGameStats = new GameStatsVO ();
		}
		// Keys never written read as 0.
		lastRunGameStats.Points = PlayerPrefs.GetInt (lastRunGameStatsPoints);
		lastRunGameStats.PointsBase = PlayerPrefs.GetInt (lastRunGameStatsPointsBase);
		lastRunGameStats.distance = PlayerPrefs.GetFloat (lastRunGameStatsDistance);
		lastRunGameStats.coins = PlayerPrefs.GetFloat (lastRunGameStatsCoins);
		lastRunGameStats.tools = PlayerPrefs.GetFloat (lastRunGameStatsTools);
		lastRunGameStats.supplies  = PlayerPrefs.GetFloat (lastRunGameStatsSupplies );
		lastRunGameStats.decorations = PlayerPrefs.GetFloat (lastRunGameStatsDecorations);
		return lastRunGameStats;
	}

	public static void SetLastRunGameStatsVO(GameStatsVO _stats)
	{
		// Points and PointsBase are stored as ints; the rest are floats.
		PlayerPrefs.SetInt (lastRunGameStatsPoints, _stats.Points);
		PlayerPrefs.SetInt (lastRunGameStatsPointsBase, _stats.PointsBase);
		PlayerPrefs.SetFloat (lastRunGameStatsDistance, _stats.distance);
		PlayerPrefs.SetFloat (lastRunGameStatsCoins, _stats.coins);
		PlayerPrefs.SetFloat (lastRunGameStatsTools, _stats.tools);
		PlayerPrefs.SetFloat (lastRunGameStatsSupplies, _stats.supplies);
		PlayerPrefs.SetFloat (lastRunGameStatsDecorations, _stats.decorations);
		PlayerPrefs.Save ();
	}
	#endregion

	#region Tutorial
	public static bool GetHasTutorialBeenCompleted()
    {
        // The flag counts as completed only for a stored value above 0, so with no key or after a
        // reset it is false.
        return PlayerPrefs.GetInt(Preferences.HasTutorialBeenCompleted, Preferences.defaultHasTutorialBeenCompleted) > 0;
    }
    public static void ResetHasTutorialBeenCompleted()
    {
        PlayerPrefs.DeleteKey(Preferences.HasTutorialBeenCompleted);
        PlayerPrefs.Save();
    }
    public static void SetHasTutorialBeenCompleted()
    {
        PlayerPrefs.SetInt(Preferences.HasTutorialBeenCompleted, 1);
        PlayerPrefs.Save();
    }
    #endregion

    #region Sound
	/// <summary>
	/// Private, so the volumes can be written only from inside this class.
	/// </summary>
	private static void SetSoundVolume(float val)
    {
        PlayerPrefs.SetFloat(Preferences.SoundVolume, val);
        PlayerPrefs.Save();
    }
	private static void SetMusicVolume(float val)
    {
        PlayerPrefs.SetFloat(Preferences.MusicVolume, val);
        PlayerPrefs.Save();
    }
	public static void SetMusicMuted(bool muted)
	{
		PlayerPrefs.SetInt(Preferences.musicMuted, muted ? 1 : 0);
		PlayerPrefs.Save();
	}
	public static void SetSfxMuted(bool muted)
	{
		PlayerPrefs.SetInt(Preferences.sfxMuted, muted ? 1 : 0);
		PlayerPrefs.Save();
	}
	public static bool GetSfxMuted()
	{
		return PlayerPrefs.GetInt(Preferences.sfxMuted,0) > 0;
	}
	public static bool GetMusicMuted()
	{
		return PlayerPrefs.GetInt(Preferences.musicMuted,0) > 0;
	}
    public static float GetSoundVolume()
    {
        // HasKey is checked so that an unset volume returns 1 instead of GetFloat's default of 0.
        return PlayerPrefs.HasKey(Preferences.SoundVolume) ? PlayerPrefs.GetFloat(Preferences.SoundVolume) : Preferences.defaultSoundVolume;
    }
    public static float GetMusicVolume()
    {
        return PlayerPrefs.HasKey(Preferences.MusicVolume) ? PlayerPrefs.GetFloat(Preferences.MusicVolume) : Preferences.defaultMusicVolume;
    }
    #endregion

	public static void SetLocalHighscore(int score)
	{
		// In the main menu the visible highscore is updated before the value is persisted; in
		// other states the value is only stored.
		if (AppStateManager.Instance.currentState == AppState.MainMenu)
		{
			MainMenuManager.Instance.SetHighscore(score);
		}
		PlayerPrefs.SetInt(Preferences.localHighscore, score);
		PlayerPrefs.Save();
	}

    public static int GetLocalHighScore()
    {
        return PlayerPrefs.GetInt(Preferences.localHighscore, 0);
    }

    public static void SetSocialApiAutoAuthorize(bool authorize)
    {
        // No Save here, so the value reaches disk at the next Save call or on application quit.
        PlayerPrefs.SetInt(Preferences.socialApiAutoAuthorize, authorize ? 1 : 0);
    }

    public static bool GetSocialApiAutoAuthorize()
    {
        return PlayerPrefs.GetInt(Preferences.socialApiAutoAuthorize, 0) > 0;
    }

    public static void ClearPreferences()
    {
        // Removes every key for the app, including purchases and resources; the cached objects
        // keep their old values until their getters reload them.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }

	public static void SetDebugResource(string materialType)
	{
		// Writes 100 under whatever key is passed, without saving.
		PlayerPrefs.SetFloat (materialType, 100.0f);
	}
}
