/*
 * Moves an on-canvas software cursor using mouse deltas plus the movement action. Static helpers
 * keep the hardware cursor locked and hidden while they hide or show the canvas that holds the
 * software cursor.
 */
using UnityEngine;
using UnityEngine.UI;

public class CursorTest : MonoBehaviour {
	/// <summary>
	/// Static and assigned in Awake, so the last instance to wake owns it, and both static helpers
	/// act on it.
	/// </summary>
	public static RectTransform cursor;
	Vector2 cursorMovement;
	void Awake() {
		cursor = GetComponent<RectTransform>();
	}

	// Run in case we don't wanna draw the cursor
	public static void HideCursor() {
		CursorTest cur = (CursorTest) FindObjectOfType(typeof(CursorTest));
		Cursor.lockState = CursorLockMode.Locked;
		Cursor.visible = false;

		if(cur == null) {
			return;
		} else {
			cur.GetComponentInParent<Canvas>().enabled = false;
			// Recentres the cursor so it reappears in the middle when shown again.
			cursor.anchoredPosition = Vector2.zero;

		}

	}

	public static void ShowCursor() {
		CursorTest cur = (CursorTest) FindObjectOfType(typeof(CursorTest));
		Cursor.lockState = CursorLockMode.Locked;
		Cursor.visible = false;

		if(cur == null) {
			return;
		} else {
			cur.GetComponentInParent<Canvas>().enabled = true;
		}

	}

	//scaled mouse movements
	void Update () {
		// Cursor movement freezes while the pause menu is interactive.
		if(PauseMenu.main != null && PauseMenu.main._interactable) {
			return;
		}
		
		cursorMovement.x = Input.GetAxis("Mouse X") + InputOperator.Input.move.Value.x;
		cursorMovement.y = Input.GetAxis("Mouse Y") + InputOperator.Input.move.Value.y;

		//mouse blocks
		if(cursor.anchoredPosition.x > Screen.width/2 && cursorMovement.x > 0) cursorMovement.x = 0;
		// Movement is zeroed only in the outward direction past a half-screen edge. The cursor may
		// overshoot by one step but can always move back in.
		if(cursor.anchoredPosition.x < -(Screen.width/2) && cursorMovement.x < 0) cursorMovement.x = 0;

		if(cursor.anchoredPosition.y > Screen.height/2 && cursorMovement.y > 0) cursorMovement.y = 0;
		if(cursor.anchoredPosition.y < -(Screen.height/2) && cursorMovement.y < 0) cursorMovement.y = 0;	

		// The step is scaled by 5 and by the aspect ratio. At 1920x1080 a combined delta of 1
		// moves 5 × 1.78 ≈ 8.9 units.
		cursor.anchoredPosition += cursorMovement * 5 * ((float)Screen.width/Screen.height);
	}
}
