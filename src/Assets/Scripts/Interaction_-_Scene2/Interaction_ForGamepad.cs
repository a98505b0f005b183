/*
 * Cursor-position highlighting for UI buttons, for gamepad-style control. Each instance tests in
 * `Update` whether the cursor lies inside a box around its `RectTransform`. All instances share
 * one static `currentInteraction`, so at most one button is highlighted at a time. The static
 * `Interact` clicks the highlighted button and then releases it, and `cleanup` clears the slot
 * from outside.
 */
using UnityEngine;
using UnityEngine.UI;

public class Interaction_ForGamepad : MonoBehaviour
{
	/// <summary>
	/// Shared by this class and its subclasses, so they compete for the same single highlight.
	/// </summary>
	protected static Interaction_ForGamepad currentInteraction;
	private Button thisButton;
	protected RectTransform thisRectTest;

	public CanvasGroup groupToCheck;
	public Vector3 myPos, cursPos;

	public bool highlighted;

	public virtual void Awake()
	{
		thisButton = GetComponent<Button>();
		thisRectTest = GetComponent<RectTransform>();

		// Searches the parent and its ancestors for a `CanvasGroup`. If none is found, it returns
		// before removing the `EventTrigger`, and `groupToCheck` keeps its serialized value.
		if (transform.parent.GetComponentInParent<CanvasGroup>() == null)
			return;

		groupToCheck = transform.parent.GetComponentInParent<CanvasGroup>();
        // Removes the `EventTrigger`, so highlighting is driven by `Update` instead.
        Destroy(GetComponent<UnityEngine.EventSystems.EventTrigger>());
	}

	protected void CollectDistanceData()
    {
		// Only x and y of `myPos` are compared in the bounds test, so the z offset does not affect
		// highlighting.
		myPos = thisRectTest.position - new Vector3(0, 0, 0.325f);
		cursPos = CursorTest.cursor.position;
	}

	protected virtual void Update()
	{
		// A missing scene, a missing group or a group below full opacity disables testing; if this
		// button holds the highlight, it gives it up.
		if (InteractiveScene.main == null || groupToCheck == null ||
			(groupToCheck != null && groupToCheck.alpha < 1)) {
			if(currentInteraction == this)
			{
				highlighted = false;
				OnFar();
			}
			return;
        }
		CollectDistanceData();
		highlighted = cursPos.x < myPos.x + thisRectTest.sizeDelta.x*0.025f
			&& cursPos.x > myPos.x - thisRectTest.sizeDelta.x*0.025f
			&& cursPos.y < myPos.y + thisRectTest.sizeDelta.y*0.025f 
			&& cursPos.y > myPos.y - thisRectTest.sizeDelta.y*0.025f;

        // The current holder with a higher sibling index keeps the highlight. Later siblings draw
        // on top in UI, so overlapping buttons resolve to the topmost.
        if (currentInteraction != null 
			&& currentInteraction.transform.GetSiblingIndex() > transform.GetSiblingIndex())
			return;
  
        if (currentInteraction == this && !highlighted)
		{
			OnFar();
		}
		else if (currentInteraction != this && highlighted 
			&& thisButton.interactable)
		{
			OnClose();
		}
    }

	protected void OnClose()
	{
		currentInteraction = this;
		// Assumes an `InteractiveEvent` on the same object; `OnFar` checks for it, but this method
		// does not.
		thisButton.GetComponent<InteractiveEvent>().Show_test(true);
    }

	public virtual void OnFar()
	{
		currentInteraction = null;
        if (thisButton != null && thisButton.GetComponent<InteractiveEvent>() != null)
		    thisButton.GetComponent<InteractiveEvent>().Show_test(false);
    }

	public static void cleanup()
    {
		if (currentInteraction != null)
			currentInteraction.OnFar();
		// The slot is cleared even if the holder's `OnFar` did not run.
		currentInteraction = null;
    }

	public static bool isHighlighted()
    {
		return currentInteraction != null;
    }

	/// <summary>
	/// No action when nothing is highlighted or the holder's button is disabled. Otherwise it fires
	/// `onClick` and then drops the highlight, so a repeated press needs the cursor to highlight a
	/// button again.
	/// </summary>
	public static void Interact()
	{
		if (currentInteraction == null
			|| (currentInteraction != null && !currentInteraction.GetComponent<Button>().interactable)) return;
		currentInteraction.GetComponent<Button>().onClick.Invoke();
		currentInteraction.OnFar();
	}
}
