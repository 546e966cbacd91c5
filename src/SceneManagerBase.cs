/*
 * Serves as a base for scene components: Start reports the scene's state to AppStateManager, and
 * Update counts frames before marking the scene loaded. While enabled, the component listens for
 * the manager's scene-destroy event and asks the manager to unload its scene when its state is in
 * the list.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public abstract class SceneManagerBase : MonoBehaviour {

	const int FRAME_WAIT_COUNT = 3;

	public AppState m_SceneState;
	protected SceneManagerBase instance;
	protected bool isLoaded = false;
	int frameCount = 0;

	protected Vector3 force = new Vector3(0.1f, 0.1f, 0f);
	protected float duration = 0.25f;
	protected int vibrato = 15;
	protected float elasticity = 1f; // (0 - 1)

	protected virtual void Awake(){

	}

	// Use this for initialization
	protected virtual void Start () {
		if (AppStateManager.Instance != null) {
			AppStateManager.Instance.OnSceneLoaded (m_SceneState);
		}
	}

	protected virtual void Update(){
		
		if (!isLoaded) {
			frameCount++;
			// isLoaded turns true on the third Update after enabling, and counting then stops.
			if (frameCount == FRAME_WAIT_COUNT) {
				isLoaded = true;
			}
		}
	}

	protected virtual void ActivateScene(){
		
	}

	void OnEnable(){
		AppStateManager.onSceneDestroyEvent += DestroyScene;
	}

	void OnDisable(){
		AppStateManager.onSceneDestroyEvent -= DestroyScene;
	}

	public virtual void DestroyScene( List<AppState> appStates ){

		// The list must not be null.
		if (appStates.Contains (m_SceneState)) {
			
			Debug.Log ("DESTROY SCENE BASE " + m_SceneState);
			AppStateManager.Instance.TryUnloadScene (m_SceneState);
		}
	}

	protected virtual void NotifyAppStateManager(){

	}

	protected virtual void ScreenFadeListener(ScreenFadeManager.ScreenFadeEvent evt){

	}
}
