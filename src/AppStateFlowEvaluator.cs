/*
 * Decides whether the app may move from one AppState to another, using a fixed table of allowed
 * targets written as a switch over the old state.
 */
using System.Collections.Generic;
using UnityEngine;

public class AppStateFlowEvaluator : MonoBehaviour {

	public Dictionary<AppState, Dictionary <AppState, bool>> flowPermissions;

	/// <summary>
	/// Returns false only when the old state has a case and the new state is not in its allowed
	/// set. An old state with no case, such as Highscore, allows every target. Listed states reject
	/// moving to themselves: MainMenu to MainMenu fails every inequality and returns false.
	/// </summary>
	public static bool EvaluateStateChange(AppState oldState, AppState newState) {

		switch (oldState) {
			case AppState.none:
				if(newState != AppState.MainMenu && newState != AppState.Game && newState != AppState.SplashScreen) {
					return false;
				}
				break;
			case AppState.SplashScreen:
				if(newState != AppState.MainMenu) {
					return false;
				}
				break;
			case AppState.MainMenu:
				if(newState != AppState.Credits && newState != AppState.Projects && newState != AppState.Game && newState != AppState.DebugOptions && newState != AppState.Highscore) {
					return false;
				}
				break;
			case AppState.Credits:
				if(newState != AppState.MainMenu) {
					return false;
				}
                break;
			case AppState.Projects:
				if(newState != AppState.MainMenu) {
					return false;
				}
				break;
			// A running game can only pause or end, so it reaches the main menu only through Pause
			// or GameOver.
			case AppState.Game:
				if(newState != AppState.Pause && newState != AppState.GameOver) {
					return false;
				}
				break;
			case AppState.Pause:
				if(newState != AppState.Game && newState != AppState.MainMenu) {
					return false;
				}
				break;
			case AppState.GameOver:
				if(newState != AppState.MainMenu && newState != AppState.Game) {
					return false;
				}
				break;		            
			case AppState.DebugOptions:
				if (newState != AppState.MainMenu) {
					return false;
				}
				break;
		}

		return true;
	}
}
