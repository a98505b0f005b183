/*
 * Examinable object that shows one line of text per click, cycling through `Text` or
 * `Text_polish`. It disables its button while the line is shown. Five seconds later it advances
 * the index and re-enables the button only if its parent image is still visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class Interactable_Examine : InteractiveEvent
{
	protected GUIsystem _gui;
	/// <summary>
	/// Index of the next line to show, shared by both language arrays.
	/// </summary>
	protected int currentText = 0;
	public string[] Text;
	public string[] Text_polish;

	/// <summary>
	/// Method, which is executed after interaction with this gameobject
	/// </summary>
	public override void Interact()
	{
		GetComponent<Image>().raycastTarget = false;
		GetComponent<Button>().interactable = false;
		Show(false);

		if (currentLanguage == 1)
		{
			_gui.Display(Text_polish[currentText]);
		}
		else
		{
			_gui.Display(Text[currentText]);
		}
		Invoke("reenableTarget", 5f);
	}

	void reenableTarget()
	{
		// Wraps against the array for the current language. For example, with 3 entries, index 2
		// becomes 3, which is greater than 2, so it resets to 0.
		currentText += 1;
		if (currentLanguage == 1)
		{
			if(currentText > Text_polish.Length - 1)
				currentText = 0;
		}
		else
		{
			if(currentText > Text.Length - 1)
				currentText = 0;
		}

		// A parent faded to alpha 0 leaves the button disabled for good.
		if (transform.parent.GetComponent<Image>().color.a <= 0f)
			return;

		GetComponent<Image>().raycastTarget = true;
		GetComponent<Button>().interactable = true;
	}

	void Awake()
	{
		base.Awake();
		_gui = GUIsystem.Init;
	}
}
