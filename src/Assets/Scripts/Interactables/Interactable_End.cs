/*
 * Acts as a normal examine interactable until EnableEscape swaps its sprite. After that, a click
 * becomes a scene exit: it plays a sound, unlocks an achievement, disables input on every button
 * in the scene's images, then chains timed steps. After 0.5 s it fades all images, and after
 * another second it loads level 6 and destroys its parent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Interactable_End : Interactable_Examine {
	public AudioClip _travel;
	public InteractiveScene _scene;
	public Sprite _escapeSprite;

	/// <summary>
	/// Set only by EnableEscape, and nothing here sets it back to false.
	/// </summary>
	bool isEscape;
	// Switch to escape state
	public void EnableEscape () {
		transform.Find("_image").GetComponent<Image>().sprite = _escapeSprite;
		isEscape = true;
	}

	public override void Interact () {
		if(!isEscape) {
			base.Interact ();
		} else {
			AudioManager.SFX.PlayOneShot (_travel);
			AchievementManager.AchievementUnlock (AchievementManager.Achievement.THE_WAR_HAS_BEGUN, true);
			GetComponent<Image>().raycastTarget = false;
			GetComponent<Button>().interactable = false;
			iTween.FadeTo(transform.parent.gameObject, iTween.Hash("amount", 0f, "time", 0.25f));
			
			Show (false);
			_scene.Mouse.enabled = false;

			//stop all other buttons
			Button[] buttons = null;
			foreach(var a in _scene._scene) {
				buttons = a._img.GetComponentsInChildren<Button>();
				foreach(var b in buttons) {

					if(b.transform.parent.GetComponent<Image>() != null) {
						b.transform.parent.GetComponent<Image>().raycastTarget = false;
					}
					if(b.GetComponent<Image>() != null) {
						b.GetComponent<Image>().raycastTarget = false;
					}
					b.interactable = false;

					//deactivate all buttons since they no longer need to work
					if(b.GetComponent<InteractiveEvent>() != null) {
						b.GetComponent<InteractiveEvent>().Show (false);
					}
				}
			}

			Game.allowedPause = false;
			_scene._interactable = false;
			// The timed chain DestroyThis then CallSceneEnding runs through Invoke by method name,
			// so renaming either method breaks the chain without a compile error.
			Invoke ("DestroyThis", 0.5f);
		}
	}

	void DestroyThis () {
		// Parks this object far away before the image fades and the scene transition start.
		transform.position = new Vector3 (500, 500, 500);

		foreach(var a in _scene._scene) {
			iTween.FadeTo(a._img.gameObject, iTween.Hash("amount", 0f, "time", 0.5f, "ignoretimescale", true));	
		}
		_scene.PlayTransitionStuff (-1, 2);
		Invoke ("CallSceneEnding", 1);
	}

	void CallSceneEnding () {
		Game.LoadLevelIfNotCollectorMode (6);
		Destroy(transform.parent.gameObject);
	}
}
