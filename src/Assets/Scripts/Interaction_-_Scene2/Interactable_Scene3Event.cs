/*
 * Hides its prompt and starts one of four Scene3 coroutines, chosen by `_eventTo`. Coroutines are
 * started by name on `_scene`, so they run on that component.
 */
using UnityEngine;

public class Interactable_Scene3Event : InteractiveEvent
{
	public Scene3 _scene;

	public enum Event { SAFETY_TOGGLE, FLIP, MAGAZINE, TEST }
	public Event _eventTo;

	/// <summary>
	/// Method, which is executed after interaction with this gameobject
	/// </summary>
	public override void Interact()
	{
		Show(false);

		// Each case maps to a fixed coroutine name on `Scene3`, so renaming a coroutine there
		// needs the matching string changed here.
		switch (_eventTo)
		{
			case Event.SAFETY_TOGGLE:
				_scene.StartCoroutine("SafetyToggle");
				break;
			case Event.FLIP:
				_scene.StartCoroutine("FlipGun");
				break;
			case Event.MAGAZINE:
				_scene.StartCoroutine("CheckAmmo");
				break;
			case Event.TEST:
				_scene.StartCoroutine("TestGun");
				break;

			default:
				break;
		}
	}
}
