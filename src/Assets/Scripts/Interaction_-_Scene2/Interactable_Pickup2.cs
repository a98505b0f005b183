/*
 * Binoculars pickup. It shows the item message, fades the parent and disables the button. One
 * second later it sets `hasBinoculars` on `_sceneEnding`, which unlocks `Interactable_GoToScene3`
 * travel, and destroys only this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class Interactable_Pickup2 : InteractiveEvent
{
	private GUIsystem _gui;
	
	public string[] text;
	public Sprite _image;
	public InteractiveScene _scene;

	public Scene3 _sceneEnding;
	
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

		Invoke("DestroyThis", 1f);
	}

	private void DestroyThis()
	{
		transform.position = new Vector3(500, 500, 500);
		// The flag is set here, after the delay, so travel unlocks one second after the click.
		_sceneEnding.hasBinoculars = true;
		// Only this object is destroyed; the parent stays but has been faded to alpha 0.
		Destroy(gameObject);
	}

	void Awake()
	{
		base.Awake();
		_gui = GUIsystem.Init;
	}
}
