/// <summary>
/// Holds the constant leaderboard identifier string for high scores.
/// </summary>
public static class GPSIds
{
	public const string leaderboard_high_scores = "YOUR_LEADERBOARD_ID";
}
