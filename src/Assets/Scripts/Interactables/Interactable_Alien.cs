/*
 * Makes this button a faint red, transition-free click target that, on its first accepted click,
 * unlocks an achievement and hides itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class Interactable_Alien : InteractiveEvent {
	void Awake() {
		base.Awake ();

		var thisButton = GetComponent<Button> ();

		// Initialize button
		thisButton.transition = Selectable.Transition.None;
		// Turning the button and its object off and on again makes them run their disable and
		// enable logic after the transition change.
		thisButton.enabled = false;
		thisButton.enabled = true;
		thisButton.gameObject.SetActive (false);
		thisButton.gameObject.SetActive (true);

		GetComponent<Image> ().color = new Color (1, 0, 0, 0.3f);
	}

	public override void Interact()
	{
		// Both flags are cleared before unlocking, so any later call finds them false and does
		// nothing.
		if (GetComponent<Image> ().raycastTarget && GetComponent<Button> ().interactable) {
			GetComponent<Image> ().raycastTarget = false;
			GetComponent<Button> ().interactable = false;
			AchievementManager.AchievementUnlock (AchievementManager.Achievement.INVASION, true);
			gameObject.SetActive (false);
		}
	}
}
