/*
 * Pickup that ends the scene. It plays the item sound, shows text with an image, fades out its
 * parent and locks every button across all sub-scenes. After 3 s, the sub-scene images fade and a
 * transition plays. After 1 s more, the `Checkpoint9` coroutine starts on `_sceneEnding` and the
 * parent is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class Interactable_Pickup : InteractiveEvent
{
	private GUIsystem _gui;

	public string[] text;
	public Sprite _image;
	public InteractiveScene _scene;
	public Scene2 _sceneEnding;

	/// <summary>
	/// Method, which is executed after interaction with this gameobject
	/// </summary>
	public override void Interact()
	{
		AudioManager.SFX.PlayOneShot(AudioManager.SFX_Item);
		// `text` is indexed by `currentLanguage`, so it needs an entry for each language index in
		// use.
		_gui.Display(text[currentLanguage], _image);
		GetComponent<Image>().raycastTarget = false;
		GetComponent<Button>().interactable = false;
		iTween.FadeTo(transform.parent.gameObject, iTween.Hash("amount", 0f, "time", 0.25f));
		Show(false);

		Button[] buttons = null;
		
		// Disables raycasts, interactability and prompts on all buttons so nothing else can be
		// clicked during the ending.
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

		// Pausing and scene interaction stay off, and nothing here turns them back on.
		Game.allowedPause = false;
		_scene._interactable = false;
		// The 3 s delay leaves the pickup message on screen before the fade.
		Invoke("DestroyThis", 3f);
	}
	
	private void DestroyThis()
	{
		transform.position = new Vector3(500, 500, 500);

		foreach (InteractiveScene.Scene item in _scene._scene)
		{
			iTween.FadeTo(item._img.gameObject, iTween.Hash("amount", 0f, "time", 0.5f, "ignoretimescale", true));
		}

		_scene.PlayTransitionStuff(-1, 2);
		
		// The total delay is 3 + 1 = 4 s after pickup.
		Invoke("CallSceneEnding", 1f);
	}

	private void CallSceneEnding()
	{
		// Started on `_sceneEnding` so the coroutine outlives the destroy of the parent, which
		// also takes this child object.
		_sceneEnding.StartCoroutine("Checkpoint9");
		Destroy(transform.parent.gameObject);
	}

	void Awake()
	{
		base.Awake();
		_gui = GUIsystem.Init;
	}
}
