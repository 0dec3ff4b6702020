/*
 * Plays a short slow-motion shot. SetTarget hides the main camera and the player controls, drops
 * time to a fifth and starts ResetTimer, which later brings them back and hides ActionObj.
 * Meanwhile Update keeps this camera aimed at Target.
 */
using UnityEngine;
using System.Collections;

public class ActionCamera : MonoBehaviour {

	public Transform Target;
	public GameObject MainCameraObj;
	public CanvasGroup PlayerControls;
	public GameObject ActionObj;

	void Update () {
		if (Target) {
			transform.LookAt (Target);
		}
	}

	public void SetTarget (Transform target) {
		Target = target;
		MainCameraObj.SetActive (false);
		ToggleControls (false);
		Time.timeScale = 0.2f;
		StartCoroutine (ResetTimer());
	}

	IEnumerator ResetTimer () {
		// WaitForSeconds counts scaled time, so with timeScale at 0.2 this 0.8-second wait lasts
		// about 4 real seconds (0.8 / 0.2).
		yield return new WaitForSeconds (0.8f);
		MainCameraObj.SetActive (true);
		ToggleControls (true);
		Time.timeScale = 1f;
		ActionObj.SetActive (false);
	}

	public void ToggleControls (bool State)
	{
		if (State) {
			PlayerControls.alpha = 1;
		} else {
			PlayerControls.alpha = 0;
		}
		PlayerControls.interactable = State;
		PlayerControls.blocksRaycasts = State;
	}
}
