/*
 * Navigation button that activates sub-scene `goTo` of `_sceneTest` and plays a randomly chosen
 * transition. On the first such move, it shows a hint explaining how to travel back for the
 * current control mode.
 */
using UnityEngine;

public class Interactable_GoTo : InteractiveEvent
{
	public InteractiveScene _sceneTest;

	/// <summary>
	/// Index into `_sceneTest._scene`.
	/// </summary>
	public int goTo;
	public Vector2 _transitionID;
	public int _envID;
	public bool inTransition;

	/// <summary>
	/// Method, which is executed after interaction with this gameobject
	/// </summary>
	public override void Interact()
	{
		Show(false);

		_sceneTest._scene[goTo].Init(_sceneTest._scene, inTransition);
		// The float `Random.Range` is inclusive of both ends, and the cast truncates. A range of
		// (0,3) therefore mostly gives 0, 1 or 2, and gives 3 only when exactly 3 is drawn.
		_sceneTest.PlayTransitionStuff((int)Random.Range(_transitionID.x, _transitionID.y), _envID);

		//Notify player about returning to previous scenes
		if (Game.notifiedBackwardsTravel)
			return;

		// The flag is set before any hint is shown. A control mode other than PC, XBOX or PS still
		// sets it but displays nothing.
		Game.notifiedBackwardsTravel = true;

		if(ControlManager.main.controlMode == ControlManager.ControlMode.PC)
			GUIsystem.Init.Display((currentLanguage == 0) ? "You can travel back by using RIGHT MOUSE BUTTON" : "Możesz wrócić do poprzedniej lokacji używając PRAWEGO PRZYCISKU MYSZY");
		else if (ControlManager.main.controlMode == ControlManager.ControlMode.XBOX)
			GUIsystem.Init.Display((currentLanguage == 0) ? "You can travel back by pressing [Y] button on your gamepad" : "Możesz wrócić do poprzedniej lokacji wciskając [Y] na kontrolerze");
		else if (ControlManager.main.controlMode == ControlManager.ControlMode.PS)
			GUIsystem.Init.Display((currentLanguage == 0) ? "You can travel back by pressing TRIANGLE" : "Możesz wrócić do poprzedniej lokacji wciskając TRÓJKĄT");
	}
}
