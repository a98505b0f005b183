using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pans _img against the cursor whenever the cursor is more than a quarter of the screen from its
/// anchor. The pan is clamped to limits that depend on the aspect ratio.
/// </summary>
public class Interactable_Mouse : MonoBehaviour
{
	public Image _img;

	public bool isActive = true;

	/// <summary>
	/// Decides in which axis cursor operates
	/// </summary>
	enum Direction
	{
		UP,
		DOWN,
		LEFT,
		RIGHT
	}

	/// <summary>
	/// Based on the display resolution gets value of max displacement in the vertical axis
	/// </summary>
	float _calculationOffset_HEIGHT;
	/// <summary>
	/// Based on display resolution gets value of max displacement in the horizontal axis 
	/// </summary>
	float _calculationOffset_WIDTH;

	/// <summary>
	/// Helping variables that stop/enable moving into one direction
	/// </summary>
	bool _canGoUp = true;
	bool _canGoDown = true;
	bool _canGoLeft = true;
	bool _canGoRight = true;

	/// <summary>
	/// UP and RIGHT move the image in the negative direction, DOWN and LEFT in the positive one.
	/// Vertical speed is 1.75 units/s and horizontal speed is 4 units/s. A direction blocked at its
	/// limit opens again only after a move the opposite way.
	/// </summary>
	void DoMovement(Direction _direction)
	{
		switch (_direction)
		{
			//If player moves in one direction and touches edge of interaction field then
			//we stop movement into this direction and we can move only into opposite one
			case Direction.UP:
				// A step can overshoot the limit by one frame's movement. The next call snaps the
				// image back to the limit and blocks this direction.
				if(_img.rectTransform.localPosition.y < -_calculationOffset_HEIGHT)
				{
					_canGoUp = false;
					_img.rectTransform.localPosition = new Vector3(_img.rectTransform.localPosition.x, -_calculationOffset_HEIGHT, _img.rectTransform.localPosition.z);
				}
				else if(_canGoUp)
				{
					_canGoDown = true;
					_img.rectTransform.localPosition = new Vector3(_img.rectTransform.localPosition.x, _img.rectTransform.localPosition.y - 1.75f * Time.deltaTime, _img.rectTransform.localPosition.z);
				}
				break;
			case Direction.DOWN:
				if (_img.rectTransform.localPosition.y > _calculationOffset_HEIGHT)
				{
					_canGoDown = false;
					_img.rectTransform.localPosition = new Vector3(_img.rectTransform.localPosition.x, _calculationOffset_HEIGHT, _img.rectTransform.localPosition.z);
				}
				else if (_canGoDown)
				{
					_canGoUp = true;
					_img.rectTransform.localPosition = new Vector3(_img.rectTransform.localPosition.x, _img.rectTransform.localPosition.y + 1.75f * Time.deltaTime, _img.rectTransform.localPosition.z);
				}
				break;
			case Direction.LEFT:
				if (_img.rectTransform.localPosition.x > _calculationOffset_WIDTH)
				{
					_canGoLeft = false;
					_img.rectTransform.localPosition = new Vector3(_calculationOffset_WIDTH, _img.rectTransform.localPosition.y, _img.rectTransform.localPosition.z);
				}
				else if (_canGoLeft)
				{
					_canGoRight = true;
					_img.rectTransform.localPosition = new Vector3(_img.rectTransform.localPosition.x + 4 * Time.deltaTime, _img.rectTransform.localPosition.y, _img.rectTransform.localPosition.z);
				}
				break;
			case Direction.RIGHT:
				if (_img.rectTransform.localPosition.x < -_calculationOffset_WIDTH)
				{
					_canGoRight = false;
					_img.rectTransform.localPosition = new Vector3(-_calculationOffset_WIDTH, _img.rectTransform.localPosition.y, _img.rectTransform.localPosition.z);
				}
				else if (_canGoRight)
				{
					_canGoLeft = true;
					_img.rectTransform.localPosition = new Vector3(_img.rectTransform.localPosition.x - 4 * Time.deltaTime, _img.rectTransform.localPosition.y, _img.rectTransform.localPosition.z);
				}
				break;
		}
	}

	/// <summary>
	/// Every time object is enabled, we calculate vertical max offset based on current screen resolution
	/// </summary>
	void OnEnable()
	{
		// Wider screens get less vertical travel. 1920x1080 (1.78) gives 0.75, 1440x960 (1.5)
		// gives 1.4 and 1024x768 (1.33) gives 2.25.
		if ((float)Screen.width / Screen.height >= 1.7)
		{
			_calculationOffset_HEIGHT = 0.75f;
			Debug.Log("5:3");
		}
		else if ((float)Screen.width / Screen.height >= 1.5)
		{
			_calculationOffset_HEIGHT = 1.4f;
			Debug.Log("4:3");
		}
		else
		{
			_calculationOffset_HEIGHT = 2.25f;
			Debug.Log("16:9");
		}

		// Horizontal travel is ±4 whatever the aspect ratio.
		_calculationOffset_WIDTH = 4f;
	}

	/// <summary>
	/// Clears every blocked direction, which otherwise stays blocked until the image moves the
	/// opposite way.
	/// </summary>
	public void Reset()
	{
		_canGoUp = true;
		_canGoDown = true;
		_canGoLeft = true;
		_canGoRight = true;
	}

	void Update()
	{
		// When isActive is false, both the click handling and the panning stop.
		if (!isActive)
			return;

		if (enabled)
		{
			if (InputOperator.Input.buttonDOWN.WasPressed || Input.GetMouseButtonDown(0))
			{
				Interaction_ForGamepad.Interact();
			}	
		}

		// The vertical and horizontal checks are independent, so the image can pan diagonally, one
		// direction per axis each frame.
		if (CursorTest.cursor.anchoredPosition.y > Screen.height / 4f)
		{
			DoMovement(Direction.UP);
		}
		else if (CursorTest.cursor.anchoredPosition.y < -(Screen.height / 4f))
		{
			DoMovement(Direction.DOWN);
		}
		
		if(CursorTest.cursor.anchoredPosition.x > Screen.width / 4f)
		{
			DoMovement(Direction.RIGHT);
		}
		else if(CursorTest.cursor.anchoredPosition.x < -(Screen.width / 4f))
		{
			DoMovement(Direction.LEFT);
		}
	}
}
