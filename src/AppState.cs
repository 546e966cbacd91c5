using UnityEngine;

/// <summary>
/// Represents our finite states for the game
/// </summary>
public enum AppState
{
	/// <summary>
	/// Values are explicit, so reordering the members does not change their numbers.
	/// </summary>
	none = 0,
	SplashScreen = 1,
	MainMenu = 2,
	Credits = 3,
	Projects = 4,
	Game = 5,
	Pause = 6,
	GameOver = 7,
	DebugOptions = 8,
	ScreenFade = 9,
	Highscore = 10
}
