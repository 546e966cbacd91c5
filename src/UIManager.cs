/*
 * Handles menu and projects-screen button clicks. Each handler punches the clicked button's scale
 * with shared tween settings and plays a sound. It then either asks AppStateManager for a new
 * state or steps the projects scroll view sideways. Buttons under the canvas are collected once so
 * navigation clicks can make them non-interactive before the state changes.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class UIManager : MonoBehaviour {
	public Canvas canvas;

	/// <summary>
	/// Punch settings shared by every handler: 0.1 on x and y, over 0.25 s, with 15 vibrations and
	/// full elasticity.
	/// </summary>
	Vector3 force = new Vector3 (0.1F, 0.1F, 0);
	float duration = 0.25F;
	int vibrato = 15;
	float elasticity = 1f;

	List<Selectable> selectables;

	ScrollRectSnap mainScrollRectSnap;
	ScrollViewTwinController mainScrollViewTwinController;

	/// <summary>
	/// The list is created in Awake so it exists before Start fills it.
	/// </summary>
	void Awake () {
		selectables = new List<Selectable> ();
	}

	void Start () {
		// GetComponentsInChildren without arguments skips inactive objects, so only buttons active
		// at Start are collected and can be found by the name helpers.
		selectables.AddRange (canvas.GetComponentsInChildren<Button> ());
	}

	public void OnBackClick (RectTransform t) {

		t.DOPunchScale (force, duration, vibrato, elasticity);
		Debug.Log ("BackButton clicked.");
        SoundManager.Instance.PlaySound("Menu/navigation");

        // Back handles only Projects and Credits; in any other state it logs an error after the
        // punch and sound.
        switch (AppStateManager.Instance.currentState)
        {
	        case AppState.Projects:
		        ProjectsUIManager.Instance.BackButtonClicked();
		        break;
	        case AppState.Credits:
				CreditsManager.Instance.BackButtonClicked();
				break;
	        default:
		        Debug.LogError("There is no case defined for app state "+AppStateManager.Instance.currentState);
		        break;
        }
    }

	public void OnPlayClick(RectTransform t){
		
		t.DOPunchScale (force, duration, vibrato, elasticity);
		Debug.Log ("PlayButton clicked.");
        SoundManager.Instance.PlaySound("Menu/navigation");

        // Locking before the transition stops further clicks from requesting a second state
        // change; this class never sets interactable back to true.
        LockSelectables ();
		AppStateManager.Instance.SetNewState(AppState.Game);
	}

	public void OnProjectsClick (RectTransform t) {
		
		t.DOPunchScale (force, duration, vibrato, elasticity);
		Debug.Log ("ProjectsButton clicked.");
        SoundManager.Instance.PlaySound("Menu/navigation");

        LockSelectables ();
		AppStateManager.Instance.SetNewState(AppState.Projects);
	}

	public void OnCreditsClick (RectTransform t) {
		
		t.DOPunchScale (force, duration, vibrato, elasticity);
		Debug.Log ("CreditsButton clicked.");

        LockSelectables ();
        SoundManager.Instance.PlaySound("Menu/navigation");
        AppStateManager.Instance.SetNewState(AppState.Credits);
	}

	public void OnLeftArrowClick (RectTransform t) {
		
		t.DOPunchScale (force, duration, vibrato, elasticity);
        SoundManager.Instance.PlaySound("Menu/Swipe_links");

        // The snap component is looked up again on every click; the field keeps it only for the
        // current call.
        mainScrollRectSnap = ProjectsUIManager.Instance.mainProjectsScrollView.GetComponent<ScrollRectSnap> ();
		
		if (mainScrollRectSnap) {
			// At index 0 the click only punches and plays the sound; there is no wrap-around to
			// the last screen.
			if (mainScrollRectSnap.ActiveHorizontalIndex > 0) {
				mainScrollRectSnap.ScrollToHorizontalIndex(mainScrollRectSnap.ActiveHorizontalIndex-1);
				// After the scroll, the twin view is updated and the materials grid is refilled
				// for the project now shown.
				mainScrollRectSnap.TryUpdateTwin();
				FillMaterialGrid();
			}
		} else {
			Debug.LogError("The main scroll view must have a scroll view content stepper.");
		}
	}

	public void OnRightArrowClick (RectTransform t) {
		
		t.DOPunchScale (force, duration, vibrato, elasticity);
        SoundManager.Instance.PlaySound("Menu/Swipe_Rechts");

        mainScrollRectSnap = ProjectsUIManager.Instance.mainProjectsScrollView.GetComponent<ScrollRectSnap> ();

		if (mainScrollRectSnap) {
			// screensHorizontally - 1 is the last index, so with 3 screens the click stops working
			// at index 2.
			if (mainScrollRectSnap.ActiveHorizontalIndex < mainScrollRectSnap.screensHorizontally - 1) {
				mainScrollRectSnap.ScrollToHorizontalIndex(mainScrollRectSnap.ActiveHorizontalIndex+1);
				mainScrollRectSnap.TryUpdateTwin();
				FillMaterialGrid();
			}
		} else {
			Debug.LogError("The main scroll view must have a scroll view content stepper.");
		}
	}

	/// <summary>
	/// For each name, activates the first collected selectable with that name whose GameObject is
	/// inactive. The break limits this to one match per name, so two same-named buttons need the
	/// name passed twice.
	/// </summary>
	private void ActivateSelectablesByName (params string[] _names) {

		foreach (var name in _names) {
			foreach (var selectable in selectables) {
				if (selectable.name == name && !selectable.gameObject.active) {
					Debug.Log("Selectable "+ name +" found and activated.");
					selectable.gameObject.SetActive(true);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Mirrors ActivateSelectablesByName, deactivating one active match per name.
	/// </summary>
	private void DeactivateSelectablesByName (params string[] _names) {

		foreach (var name in _names) {
			foreach (var selectable in selectables) {
				if (selectable.name == name && selectable.gameObject.active) {
					Debug.Log("Selectable "+ name +" found and deactivated.");
					selectable.gameObject.SetActive(false);
					break;
				}
			}
		}
	}

	private void LockSelectables () {
		foreach (var item in selectables) {
			item.interactable = false;
		}
	}

	private void FillMaterialGrid () {
		ProjectsUIManager.Instance.updateMaterials();
	}
}
