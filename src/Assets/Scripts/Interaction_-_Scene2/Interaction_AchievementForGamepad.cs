/*
 * Gamepad/cursor highlight for achievement-style buttons. It drives the shared
 * `currentInteraction` slot from the button's interactable state instead of the CanvasGroup
 * opacity and sibling-order checks used by the base. It shows the highlight by setting
 * `groupToCheck.alpha`.
 */
using UnityEngine;
using UnityEngine.UI;

public class Interaction_AchievementForGamepad : Interaction_ForGamepad
{
	private Button buttonTest;

	public override void Awake()
	{
        base.Awake();

        buttonTest = GetComponent<Button>();
	}

	protected override void Update()
	{
		// It skips the base checks on `InteractiveScene.main`, group opacity and sibling order.
		if (buttonTest.interactable)
        {
			CollectDistanceData();
			// The box is plus or minus 2.5% of `sizeDelta`; a width of 200 gives plus or minus 5
			// units around `myPos.x`.
			highlighted = cursPos.x < myPos.x + thisRectTest.sizeDelta.x * 0.025f
				&& cursPos.x > myPos.x - thisRectTest.sizeDelta.x * 0.025f
				&& cursPos.y < myPos.y + thisRectTest.sizeDelta.y * 0.025f
				&& cursPos.y > myPos.y - thisRectTest.sizeDelta.y * 0.025f;
			if (currentInteraction == this && !highlighted)
                {
					OnFar();
				}
			else if (currentInteraction != this && highlighted)
                {
					OnClose();
                }
		}
		else
        {
            if (currentInteraction == this)
            {
				OnFar();
            }
        }	
	}

	/// <summary>
	/// `new` hides the base `OnClose`; the calls in this class's `Update` bind here, so
	/// highlighting sets the alpha instead of calling `Show_test`.
	/// </summary>
	protected new void OnClose()
	{
		currentInteraction = this;
		groupToCheck.alpha = 0.75f;
	}
	/// <summary>
	/// Also reached through `currentInteraction.OnFar()` in either class's `Interact`, because the
	/// call dispatches virtually.
	/// </summary>
	public override void OnFar()
	{
		currentInteraction = null;
        groupToCheck.alpha = 0f;
    }
	/// <summary>
	/// `new static` means callers of `Interaction_ForGamepad.Interact` get the base version. Only
	/// direct calls on this class use this one, which skips the interactable check.
	/// </summary>
	public new static void Interact()
    {
		if (currentInteraction == null) return;
		currentInteraction.GetComponent<Button>().onClick.Invoke();
		currentInteraction.OnFar();
	}
}
