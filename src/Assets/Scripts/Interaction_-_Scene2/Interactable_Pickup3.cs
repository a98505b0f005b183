/*
 * Collectible item counted by a `Scene11` manager found at startup. Each pickup shows its message,
 * fades out, increments the manager's item count, asks it to check the total, and removes its
 * parent after 0.5 s.
 */
using UnityEngine;
using UnityEngine.UI;

public class Interactable_Pickup3 : InteractiveEvent
{
	private GUIsystem _gui;
	
	public string[] text;
	public Sprite _image;
	private Scene11 _sceneManager;
	
	/// <summary>
	/// Method, which is executed after interaction with this gameobject
	/// </summary>
	public override void Interact()
	{
		AudioManager.SFX.PlayOneShot(AudioManager.SFX_Item);
		_gui.Display(text[currentLanguage], _image);
		GetComponent<Image>().raycastTarget = false;
		GetComponent<Button>().interactable = false;
		iTween.FadeTo(transform.parent.gameObject, iTween.Hash("amount", 0f, "time", 0.25f));
		Show(false);

		// The count is incremented before `CheckIfEnough`, so the check sees this item.
		_sceneManager._items += 1;
		_sceneManager.CheckIfEnough();
		Invoke("DestroyThis", 0.5f);
	}

	private void DestroyThis()
	{
		transform.position = new Vector3(500, 500, 500);
		Destroy(transform.parent.gameObject);
	}

	void Awake()
	{
		base.Awake();
		_gui = GUIsystem.Init;
		// Picks the `Scene11` found by `FindObjectOfType`; the result is null if none is active
		// when `Awake` runs.
		_sceneManager = FindObjectOfType<Scene11>();
	}
}
