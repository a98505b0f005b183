/*
 * Scene navigation gated on the binoculars. Without them, it behaves like a plain examine and
 * shows text. With them, it records which areas were visited, may redirect the target, and
 * transitions to the chosen sub-scene.
 */
using UnityEngine;

public class Interactable_GoToScene3 : Interactable_Examine
{
	public InteractiveScene _sceneTest;
	public Scene3 _scene;

	public int goTo;
	public Vector2 _transitionID;
	public bool inTransition;
	public AudioSource helicopterLoop;

	/// <summary>
	/// Method, which is executed after interaction with this gameobject
	/// </summary>
	public override void Interact()
	{
		// `hasBinoculars` is set by `Interactable_Pickup2`.
		if (_scene.hasBinoculars)
		{
			if (goTo == 1)
			{
				// Trace with `goTo` 1: the first visit only marks the mansion done. A later visit
				// rewrites `goTo` to 2 permanently and fades the helicopter loop to full volume
				// over 2 s.
				if (!_scene.ifDoneMansion)
				{
					_scene.ifDoneMansion = true;
				}
				else
				{
					goTo = 2;

					iTween.AudioTo(helicopterLoop.gameObject, iTween.Hash("volume", 1f, "pitch", 1f, "time", 2f));
				}
			}
			else if (goTo == 3)
				_scene.ifDoneCamp = true;

			Show(false);

			_sceneTest._scene[goTo].Init(_sceneTest._scene, inTransition);
			_sceneTest.PlayTransitionStuff((int)Random.Range(_transitionID.x, _transitionID.y), 0);
		}
		else
		{
			base.Interact();
		}
	}
}
