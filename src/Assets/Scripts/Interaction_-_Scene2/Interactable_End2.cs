/*
 * Handles the final examinable object in this scene. When clicked, it shows a line of text in the
 * current language and fades its own parent out. It then locks every button in every sub-scene of
 * `_scene`, blocks pausing and marks the scene non-interactive. Two timed `Invoke` steps follow:
 * after 0.5 s the sub-scene images fade and a transition plays, and 4 s later the `Checkpoint29`
 * coroutine starts on `_sceneEnding` and the parent is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class Interactable_End2 : Interactable_Examine
{
	public Scene8 _sceneEnding;
	public InteractiveScene _scene;

	/// <summary>
	/// Method, which is executed after interaction with this gameobject
	/// </summary>
	public override void Interact()
	{
		// Indexed by `currentLanguage`: 0 selects the English line and 1 the Polish one.
		string[] text =
		{
			"I've wasted a lot of time by hiding those bodies. I should've just buried them.",
			"Zmarnowałem dużo czasu przez ukrywanie tych ciał. Mogłem je zakopać."
		};

		_gui.Display(text[currentLanguage]);
		GetComponent<Image>().raycastTarget = false;
		GetComponent<Button>().interactable = false;
		iTween.FadeTo(transform.parent.gameObject, iTween.Hash("amount", 0f, "time", 0.25f));
		Show(false);

		_scene.Mouse.enabled = false;

		Button[] buttons = null;

		// Each button in each sub-scene loses raycasts, interactability and its prompt, so no
		// second interaction can start during the ending sequence.
		foreach (InteractiveScene.Scene item in _scene._scene)
		{
			buttons = item._img.GetComponentsInChildren<Button>();

			foreach (Button button in buttons)
			{
				if (button.transform.parent.GetComponent<Image>() != null)
					button.transform.parent.GetComponent<Image>().raycastTarget = false;
				if (button.GetComponent<Image>() != null)
					button.GetComponent<Image>().raycastTarget = false;

				button.interactable = false;

				if (button.GetComponent<InteractiveEvent>() != null)
					button.GetComponent<InteractiveEvent>().Show(false);
			}
		}

		Game.allowedPause = false;
		_scene._interactable = false;
		Invoke("DestroyThis", 0.5f);
	}

	private void DestroyThis()
	{
		// Moves the object far from the visible area while the fades run.
		transform.position = new Vector3(500, 500, 500);

		foreach (InteractiveScene.Scene item in _scene._scene)
		{
			iTween.FadeTo(item._img.gameObject, iTween.Hash("amount", 0f, "time", 0.5f, "ignoretimescale", true));
		}

		_scene.PlayTransitionStuff(-1, 2);

		// Counting from the click, the checkpoint starts after about 0.5 + 4 = 4.5 seconds.
		Invoke("CallSceneEnding", 4f);
	}

	private void CallSceneEnding()
	{
		// The coroutine is started on `_sceneEnding` before the destroy call. It belongs to that
		// component, so destroying the parent, which also destroys this child object, does not
		// stop it.
		_sceneEnding.StartCoroutine("Checkpoint29");
		Destroy(transform.parent.gameObject);
	}
}
