/*
 * Examinable variant that unlocks the ANXIETY achievement when the fifth line (index 4) is shown.
 * Any language other than 0 reads from `Text_polish`.
 */
using UnityEngine;
using UnityEngine.UI;

public class Interactable_ExamineAchievement : Interactable_Examine
{
	/// <summary>
	/// Method, which is executed after interaction with this gameobject
	/// </summary>
	public override void Interact()
	{
		GetComponent<Image>().raycastTarget = false;
		GetComponent<Button>().interactable = false;
		Show(false);
		
		if (currentLanguage == 0)
		{
			_gui.Display(Text[currentText]);
		}
		else
		{
			_gui.Display(Text_polish[currentText]);
		}
		// This only fires if the array has at least five entries; otherwise the wrap resets the
		// index before it reaches 4.
		if (currentText == 4)
		{
			AchievementManager.AchievementUnlock(AchievementManager.Achievement.ANXIETY);
		}
		Invoke("reenableTarget", 5f);
	}
}
