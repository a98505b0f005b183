/*
 * Runs the end-of-game credits and results screen. Start reads the saved death count, play time,
 * ending name and eight choice flags, fills the result texts and the nine decision images, then
 * fades the credits in. The first button fades the credits out and, after a delay, Showcase
 * reveals a results strip of three pages with three decisions each, browsed by arrows, bumpers or
 * the d-pad; picking a decision writes its summary into ResultText. The exit button fades
 * everything out and LoadMenu clears the run's choices and loads scene 1. CheckIfPC polls the
 * control mode every half second to switch cursor and button prompts. Texts come from two-entry
 * arrays indexed by the stored language.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class _Credits : MonoBehaviour
{
	/// <summary>
	/// Results page shown, kept in 0..2 by AddMovement; page v holds decisions v*3 to v*3+2.
	/// </summary>
	private int _currentView;

	/// <summary>
	/// Read from the __Language preference and used as index into every two-entry text array, so
	/// only 0 and 1 are valid.
	/// </summary>
	private int currentLanguage;

	/// <summary>
	/// Index 0..8 of the decision highlighted by the d-pad, clamped to the current page's range of
	/// three.
	/// </summary>
	private int currentDecisionCheck;

	/// <summary>
	/// Copy of the ending name taken before Start overwrites Game.ending, so ShowChoice and the
	/// images can still tell the ending.
	/// </summary>
	private string stored_endingName;

	[SerializeField]
	private AudioSource _audio;

	/// <summary>
	/// Control mode whose prompts were last applied; starts at the enum default, so the first poll
	/// reapplies prompts for any other mode.
	/// </summary>
	private ControlManager.ControlMode currentMode;

	/// <summary>
	/// Credits-phase button; becomes interactable about six seconds after Start and leads to
	/// FadeoutCredits.
	/// </summary>
	[SerializeField]
	private Button _buttonTest;

	/// <summary>
	/// Exit button; its interactable state also gates page and decision navigation in Update.
	/// </summary>
	[SerializeField]
	private Button _buttonTest2;

	[SerializeField]
	private Text _buttonTextTest;

	[SerializeField]
	private Text _buttonTextTestEnd;

	[SerializeField]
	private Image _credits;

	[SerializeField]
	private VHSPostProcessEffect _effect;

	[SerializeField]
	private Sprite[] _imagesForDecisions;

	[SerializeField]
	private GameObject _resultHolder;

	[SerializeField]
	private Image[] _resultImages;

	/// <summary>
	/// One static overlay per decision; the selected one is hidden so its picture shows clean.
	/// </summary>
	[SerializeField]
	private RawImage[] _statics;

	[SerializeField]
	private Button ArrowLeft;

	[SerializeField]
	private Button ArrowRight;

	[SerializeField]
	private Text ResultText;

	[SerializeField]
	private CanvasGroup creditsGroup;

	[SerializeField]
	private CanvasGroup resultsGroup;

	[SerializeField]
	private Text[] arrowConsoleText;

	/// <summary>
	/// Indexed 0 for PC, 1 for PS and 2 for XBOX prompts.
	/// </summary>
	[SerializeField]
	private Sprite[] consoleSprites;

	private string[] data_translation = new string[] { "NO DATA", "BRAK DANYCH" };

	private void Awake()
	{
		_buttonTest.onClick.AddListener(FadeoutCredits);
		_buttonTest2.onClick.AddListener(EndShowcase);
		ArrowLeft.onClick.AddListener(() => AddMovement(false));
		ArrowRight.onClick.AddListener(() => AddMovement(true));
		for (int i = 0; i < _resultImages.Length; i++)
		{
			// Copies the loop variable so each listener keeps its own index instead of the final
			// value of i.
			int index = i;
			_resultImages[i].GetComponent<Button>().onClick.AddListener(() => ShowChoice(index));
		}
	}

	private IEnumerator CheckIfPC()
	{
		// Applies PC prompts up front so the screen is usable before the first poll.
		if (ControlManager.main.controlMode == ControlManager.ControlMode.PC)
		{
			Cursor.lockState = CursorLockMode.None;
			Cursor.visible = true;
			arrowConsoleText[0].text = string.Empty;
			arrowConsoleText[1].text = string.Empty;
			_buttonTest.targetGraphic.gameObject.GetComponent<Image>().sprite = consoleSprites[0];
			_buttonTest2.targetGraphic.gameObject.GetComponent<Image>().sprite = consoleSprites[0];
		}
		while (base.enabled)
		{
			if (currentMode != ControlManager.main.controlMode)
			{
				if (ControlManager.main.controlMode == ControlManager.ControlMode.PC)
				{
					Cursor.lockState = CursorLockMode.None;
					Cursor.visible = true;
					arrowConsoleText[0].text = string.Empty;
					arrowConsoleText[1].text = string.Empty;
					_buttonTest.targetGraphic.gameObject.GetComponent<Image>().sprite = consoleSprites[0];
					_buttonTest2.targetGraphic.gameObject.GetComponent<Image>().sprite = consoleSprites[0];
				}
				else if (ControlManager.main.controlMode == ControlManager.ControlMode.PS)
				{
					Cursor.lockState = CursorLockMode.Locked;
					Cursor.visible = false;
					arrowConsoleText[0].text = "L1";
					arrowConsoleText[1].text = "R1";
					_buttonTest.targetGraphic.gameObject.GetComponent<Image>().sprite = consoleSprites[1];
					_buttonTest2.targetGraphic.gameObject.GetComponent<Image>().sprite = consoleSprites[1];
				}
				else if (ControlManager.main.controlMode == ControlManager.ControlMode.XBOX)
				{
					Cursor.lockState = CursorLockMode.Locked;
					Cursor.visible = false;
					arrowConsoleText[0].text = "LB";
					arrowConsoleText[1].text = "RB";
					_buttonTest.targetGraphic.gameObject.GetComponent<Image>().sprite = consoleSprites[2];
					_buttonTest2.targetGraphic.gameObject.GetComponent<Image>().sprite = consoleSprites[2];
				}
				currentMode = ControlManager.main.controlMode;
			}
			// Realtime wait keeps polling even if time scale is zero.
			yield return new WaitForSecondsRealtime(0.5f);
		}
	}

	private void Update()
	{
		// Bumpers page through the results; the page index after AddMovement decides which
		// decision becomes current.
		if (InputOperator.Input.rToggle.WasPressed && _buttonTest2.interactable)
		{
			AddMovement(true);
			if (_currentView == 1)
			{
				currentDecisionCheck = 3;
			}
			else if (_currentView == 2)
			{
				currentDecisionCheck = 6;
			}
		}
		else if (InputOperator.Input.lToggle.WasPressed && _buttonTest2.interactable)
		{
			AddMovement(false);
			if (_currentView == 0)
			{
				currentDecisionCheck = 0;
			}
			else if (_currentView == 1)
			{
				currentDecisionCheck = 3;
			}
		}
		else if (InputOperator.Input.buttonUP.WasPressed)
		{
			// The credits button takes precedence, so one press never triggers both.
			if (_buttonTest.interactable)
			{
				_buttonTest.onClick.Invoke();
			}
			else if (_buttonTest2.interactable)
			{
				_buttonTest2.onClick.Invoke();
			}
		}
		// A separate chain from the one above, so a bumper and a d-pad press in the same frame are
		// both handled.
		if (InputOperator.Input.dLeft.WasPressed && _buttonTest2.interactable)
		{
			currentDecisionCheck--;
			// Clamps to the page's lower bound: on page 1 at index 3, one step left gives 2, which
			// is put back to 3.
			if (_currentView == 0 && currentDecisionCheck < 0)
			{
				currentDecisionCheck = 0;
			}
			else if (_currentView == 1 && currentDecisionCheck < 3)
			{
				currentDecisionCheck = 3;
			}
			else if (_currentView == 2 && currentDecisionCheck < 6)
			{
				currentDecisionCheck = 6;
			}
			DisplayRawDecision(currentDecisionCheck);
		}
		else if (InputOperator.Input.dRight.WasPressed && _buttonTest2.interactable)
		{
			currentDecisionCheck++;
			// Upper bounds are 2, 5 and 8 for pages 0, 1 and 2.
			if (_currentView == 0 && currentDecisionCheck > 2)
			{
				currentDecisionCheck = 2;
			}
			else if (_currentView == 1 && currentDecisionCheck >= 5)
			{
				currentDecisionCheck = 5;
			}
			else if (_currentView == 2 && currentDecisionCheck >= 8)
			{
				currentDecisionCheck = 8;
			}
			DisplayRawDecision(currentDecisionCheck);
		}
	}

	/// <summary>
	/// Shows the decision's text and lifts its static, leaving all other overlays on; whichOne must
	/// be a valid _statics index.
	/// </summary>
	private void DisplayRawDecision(int whichOne)
	{
		ShowChoice(whichOne);
		foreach (RawImage rawImage in _statics)
		{
			rawImage.enabled = true;
		}
		_statics[whichOne].enabled = false;
	}

	/// <summary>
	/// Steps the page by one within 0..2, resets the highlighted decision to the page's first, and
	/// slides the holder to x = -12 per page, so page 2 sits at -24. ResultText is not updated
	/// here.
	/// </summary>
	public void AddMovement(bool addMovement)
	{
		if (addMovement)
		{
			if (_currentView < 2)
			{
				_currentView++;
			}
		}
		else if (_currentView > 0)
		{
			_currentView--;
		}
		currentDecisionCheck = _currentView * 3;
		iTween.MoveTo(_resultHolder, iTween.Hash("x", -12f * _currentView, "time", 0.25f, "ignoretimescale", true, "islocal", true));
	}

	/// <summary>
	/// Locks out further input, fades music over 3 seconds and results over 2, then loads the menu
	/// once the music fade ends.
	/// </summary>
	public void EndShowcase()
	{
		_buttonTest2.interactable = false;
		ArrowRight.gameObject.SetActive(false);
		ArrowLeft.gameObject.SetActive(false);
		iTween.AudioTo(_audio.gameObject, iTween.Hash("audiosource", _audio, "volume", 0f, "time", 3));
		iTween.FadeTo(_buttonTextTestEnd.gameObject, iTween.Hash("amount", 0f, "time", 1f, "ignoretimescale", true));
		resultsGroup.blocksRaycasts = false;
		StartCoroutine(UIExtensions.FadeUnscaled(resultsGroup, 0f, 2f));
		Invoke("LoadMenu", 3f);
	}

	public void FadeoutCredits()
	{
		StartCoroutine(FadeoutCredits_IE());
	}

	/// <summary>
	/// Both buttons stay disabled through the fades; Showcase runs 4 seconds after the click and
	/// the exit button re-enables at 7 seconds.
	/// </summary>
	private IEnumerator FadeoutCredits_IE()
	{
		_buttonTest.interactable = false;
		_buttonTest2.interactable = false;
		StartCoroutine(UIExtensions.FadeUnscaled(creditsGroup, 0f, 1f));
		iTween.FadeTo(_buttonTextTest.gameObject, iTween.Hash("amount", 0f, "time", 0.5f, "ignoretimescale", true));
		yield return new WaitForSecondsRealtime(1f);
		iTween.FadeTo(_credits.gameObject, iTween.Hash("amount", 0f, "time", 2f, "ignoretimescale", true));
		Invoke("Showcase", 3f);
		yield return new WaitForSecondsRealtime(6f);
		_buttonTest2.interactable = true;
	}

	/// <summary>
	/// Clears the run's choice data, resets the slot checkpoint and counts one more completed game
	/// before returning to scene 1.
	/// </summary>
	private void LoadMenu()
	{
		Game.DeleteChoiceData();
		PlayerPrefs.SetInt("slot" + Game.currentSlot + "_Checkpoint", 0);
		Game.Save("game_beaten", Game.GetSave("game_beaten") + 1);
		SceneManager.LoadSceneAsync(1);
	}

	private void Showcase()
	{
		ArrowRight.gameObject.SetActive(true);
		ArrowLeft.gameObject.SetActive(true);
		_effect.enabled = true;
		iTween.FadeTo(_buttonTextTestEnd.gameObject, iTween.Hash("amount", 1f, "time", 1f, "ignoretimescale", true));
		resultsGroup.interactable = true;
		resultsGroup.blocksRaycasts = true;
		StartCoroutine(UIExtensions.FadeUnscaled(resultsGroup, 1f, 1.5f));
	}

	/// <summary>
	/// Cases 0 to 7 each read a pair of saved flags: the first flag wins if set, otherwise the
	/// second, otherwise the NO DATA text. Case 8 compares stored_endingName against each ending's
	/// name in both languages; any other index clears the text.
	/// </summary>
	public void ShowChoice(int index)
	{
		switch (index)
		{
		case 0:
			if (Game.GetSave("choice01_attack") == 0)
			{
				if (Game.GetSave("choice01_escape") != 0)
				{
					string[] result = new string[2] { "You chose to escape the patrolling guards.", "Postanowiłeś uciec strażnikom." };
					ResultText.text = result[currentLanguage];
				}
				else
				{
					ResultText.text = data_translation[currentLanguage];
				}
			}
			else
			{
				string[] result = new string[2] { "You thought and attempted to kill a sleeping guard.", "Chciałeś i spróbowałeś zabić śpiącego strażnika." };
				ResultText.text = result[currentLanguage];
			}
			break;
		case 1:
			if (Game.GetSave("choice02_barehanded") == 0)
			{
				if (Game.GetSave("choice02_armed") != 0)
				{
					string[] result = new string[2] { "You decided to arm yourself before attacking.", "Uzbroiłeś się przed zaatakowaniem strażnika." };
					ResultText.text = result[currentLanguage];
				}
				else
				{
					ResultText.text = data_translation[currentLanguage];
				}
			}
			else
			{
				string[] result = new string[2] { "You decided attack the soldier first.", "Zaatakowałeś strażnika gołymi rękoma." };
				ResultText.text = result[currentLanguage];
			}
			break;
		case 2:
			if (Game.GetSave("choice03_decline") == 0)
			{
				if (Game.GetSave("choice03_accept") != 0)
				{
					string[] result = new string[2] { "You accepted their offer.", "Zaakceptowałeś ich ofertę." };
					ResultText.text = result[currentLanguage];
				}
				else
				{
					ResultText.text = data_translation[currentLanguage];
				}
			}
			else
			{
				string[] result = new string[2] { "You showed them what you really think.", "Pokazałeś im co naprawdę o tym myślisz." };
				ResultText.text = result[currentLanguage];
			}
			break;
		case 3:
			if (Game.GetSave("choice04_kill") == 0)
			{
				if (Game.GetSave("choice04_knockout") != 0)
				{
					string[] result = new string[2] { "You chose to knock out the patrolling guard.", "Ogłuszyłeś strażnika, który patrolował teren." };
					ResultText.text = result[currentLanguage];
				}
				else
				{
					ResultText.text = data_translation[currentLanguage];
				}
			}
			else
			{
				string[] result = new string[2] { "You chose to take the life of a patrolling guard.", "Odebrałeś życie strażnikowi, który patrolował teren." };
				ResultText.text = result[currentLanguage];
			}
			break;
		case 4:
			if (Game.GetSave("choice05_leave") == 0)
			{
				if (Game.GetSave("choice05_shovel") != 0)
				{
					string[] result = new string[2] { "You took a risk and obtained the shovel.", "Zaryzykowałeś i zabrałeś łopatę." };
					ResultText.text = result[currentLanguage];
				}
				else
				{
					ResultText.text = data_translation[currentLanguage];
				}
			}
			else
			{
				string[] result = new string[2] { "You decided to move on with your battle, leaving the shovel behind.", "Ruszyłeś dalej, zostawiając łopatę." };
				ResultText.text = result[currentLanguage];
			}
			break;
		case 5:
			if (Game.GetSave("choice06_attack") == 0)
			{
				if (Game.GetSave("choice06_sneak") != 0)
				{
					string[] result = new string[2] { "You took your enemies down by surprise.", "Zaatakowałeś posterunek od flanki." };
					ResultText.text = result[currentLanguage];
				}
				else
				{
					ResultText.text = data_translation[currentLanguage];
				}
			}
			else
			{
				string[] result = new string[2] { "You showed your enemies war.", "Pokazałeś wrogom jak wygląda wojna." };
				ResultText.text = result[currentLanguage];
			}
			break;
		case 6:
			// Enters unless only ammo was taken: supply alone gives the food text, both give the
			// both-supplies text, neither gives NO DATA; the else branch covers ammo without
			// supply.
			if (Game.GetSave("choice07_ammo") == 0 || Game.GetSave("choice07_supply") != 0)
			{
				if (Game.GetSave("choice07_supply") != 0 && Game.GetSave("choice07_ammo") == 0)
				{
					string[] result = new string[2] { "Food and water were chosen over ammo and bandages.", "Jedzenie i woda były ważniejsze, niż amunicja i bandaże." };
					ResultText.text = result[currentLanguage];
				}
				else if (Game.GetSave("choice07_supply") != 0 && Game.GetSave("choice07_ammo") != 0)
				{
					string[] result = new string[2] { "You were able to obtain both types of supplies.", "Byłeś w stanie zebrać wszystkie zapasy." };
					ResultText.text = result[currentLanguage];
				}
				else
				{
					ResultText.text = data_translation[currentLanguage];
				}
			}
			else
			{
				string[] result = new string[2] { "Battle supplies were more important than survival supplies.", "Wyposażenie było ważnejsze, niż jedzenie." };
				ResultText.text = result[currentLanguage];
			}
			break;
		case 7:
			if (Game.GetSave("choice08_kill") == 0)
			{
				if (Game.GetSave("choice08_spare") != 0)
				{
					string[] result = new string[2] { "Surrendered soldier was spared.", "Jeniec został oszczędzony." };
					ResultText.text = result[currentLanguage];
				}
				else
				{
					ResultText.text = data_translation[currentLanguage];
				}
			}
			else
			{
				string[] result = new string[2] { "Surrendered soldier was killed.", "Jeniec został zabity." };
				ResultText.text = result[currentLanguage];
			}
			break;
		case 8:
			if (!(stored_endingName == "For honor") && !(stored_endingName == "Za honor"))
			{
				if (stored_endingName == "Final Sacrifice" || stored_endingName == "Poświęcenie")
				{
					string[] result = new string[2] { "You saved Rodion. Ivan's Dead. You did what you could.", "Ocaliłeś Rodiona. Ivan nie żyje. Zrobiłeś co mogłeś." };
					ResultText.text = result[currentLanguage];
				}
				else if (stored_endingName == "Rodion Execution" || stored_endingName == "Egzekucja Rodiona")
				{
					string[] result = new string[2] { "You've betrayed Rodion.", "Zdradziłeś Rodiona." };
					ResultText.text = result[currentLanguage];
				}
				else if (stored_endingName == "False Courage" || stored_endingName == "Fałszywa odwaga")
				{
					string[] result = new string[2] { "You saved Rodion. You died for your friend.", "Ocaliłeś Rodiona. Zginąłeś za przyjaciela." };
					ResultText.text = result[currentLanguage];
				}
				else if (stored_endingName == "K.I.A." || stored_endingName == "K.I.A.")
				{
					string[] result = new string[2] { "You left Rodion to die. You were defeated by Ivan.", "Zostawiłeś Rodiona na śmierć. Zostałeś pokonany przez Ivana." };
					ResultText.text = result[currentLanguage];
				}
				else
				{
					ResultText.text = data_translation[currentLanguage];
				}
			}
			else
			{
				string[] result = new string[2] { "You left Rodion to die. You killed Ivan, but they pulled the trigger.", "Zostawiłeś Rodiona na śmierć. Zabiłeś Ivana, ale oni pociągnęli za spust." };
				ResultText.text = result[currentLanguage];
			}
			break;
		default:
			ResultText.text = string.Empty;
			break;
		}
	}

	/// <summary>
	/// Builds the whole results screen once, then staggers the credits fade-in and enables the
	/// first button after about six seconds of scaled time.
	/// </summary>
	private IEnumerator Start()
	{
		int killed_index = Game.GetSave("killed");
		string[] checkData_translation = new string[2] { "Check result data", "Ekran podsumowania" };
		string[] ending_translation = new string[2] { "ENDING:", "ZAKOŃCZENIE:" };
		string[] exit_translation = new string[2] { "Exit", "Wyjście" };
		string[] killed_translation = new string[2] { "TIMES KILLED:", "ILOŚĆ ZGONÓW:" };
		string[] result_translation = new string[2] { "~END GAME RESULTS~", "~WYNIKI KOŃCOWE~" };
		string[] time_translation = new string[2] { "TOTAL GAME TIME:", "CZAS GRY:" };
		// Pads to two digits: 7 deaths shows as 07, 123 stays 123.
		string killed_num = ((killed_index >= 10) ? killed_index.ToString() : ("0" + killed_index));
		currentLanguage = PlayerPrefs.GetInt("__Language");
		// Skipping the ending clears the run and returns to scene 1 without counting a completed
		// game, unlike LoadMenu.
		if (MainMenu.skipEnding)
		{
			Game.ending[currentLanguage] = data_translation[currentLanguage];
			Game.DeleteChoiceData();
			PlayerPrefs.SetInt("slot" + Game.currentSlot + "_Checkpoint", 0);
			SceneManager.LoadSceneAsync(1);
		}
		else
		{
			_buttonTextTest.text = checkData_translation[currentLanguage];
			_buttonTextTestEnd.text = exit_translation[currentLanguage];
			// Must be read before the ending text is reset below.
			stored_endingName = Game.ending[currentLanguage];
			if (killed_index == 0)
			{
				// Zero deaths in the run earns this achievement.
				AchievementManager.AchievementUnlock(AchievementManager.Achievement.DODGING_BULLETS, true);
			}
			StartCoroutine(CheckIfPC());
			// Each part is padded the same way: hour 1, minute 5, second 42 give 01:05:42.
			string seconds = ((Game.GetSave("seconds") >= 10) ? Game.GetSave("seconds").ToString() : ("0" + Game.GetSave("seconds")));
			string minutes = ((Game.GetSave("minutes") >= 10) ? Game.GetSave("minutes").ToString() : ("0" + Game.GetSave("minutes")));
			string hour = ((Game.GetSave("hour") >= 10) ? Game.GetSave("hour").ToString() : ("0" + Game.GetSave("hour")));
			resultsGroup.transform.Find("ENDGAME").GetComponent<Text>().text = result_translation[currentLanguage];
			resultsGroup.transform.Find("TotalTime").GetComponent<Text>().text = time_translation[currentLanguage];
			resultsGroup.transform.Find("TotalTime_Value").GetComponent<Text>().text = hour + ":" + minutes + ":" + seconds;
			resultsGroup.transform.Find("TimesKilled").GetComponent<Text>().text = killed_translation[currentLanguage];
			resultsGroup.transform.Find("TimesKilled_Value").GetComponent<Text>().text = killed_num;
			resultsGroup.transform.Find("Ending").GetComponent<Text>().text = ending_translation[currentLanguage];
			resultsGroup.transform.Find("Ending_Value").GetComponent<Text>().text = Game.ending[currentLanguage];
			// Resets the ending for the next run after it has been shown and stored.
			Game.ending[currentLanguage] = data_translation[currentLanguage];
			// Sprites are paired per decision, 2k for the first flag and 2k+1 for the second, with
			// the first taking precedence; if neither flag is set, the image keeps its scene
			// sprite.
			if (Game.GetSave("choice01_attack") != 0)
			{
				_resultImages[0].sprite = _imagesForDecisions[0];
			}
			else if (Game.GetSave("choice01_escape") != 0)
			{
				_resultImages[0].sprite = _imagesForDecisions[1];
			}
			if (Game.GetSave("choice02_barehanded") != 0)
			{
				_resultImages[1].sprite = _imagesForDecisions[2];
			}
			else if (Game.GetSave("choice02_armed") != 0)
			{
				_resultImages[1].sprite = _imagesForDecisions[3];
			}
			if (Game.GetSave("choice03_decline") != 0)
			{
				_resultImages[2].sprite = _imagesForDecisions[4];
			}
			else if (Game.GetSave("choice03_accept") != 0)
			{
				_resultImages[2].sprite = _imagesForDecisions[5];
			}
			if (Game.GetSave("choice04_kill") != 0)
			{
				_resultImages[3].sprite = _imagesForDecisions[6];
			}
			else if (Game.GetSave("choice04_knockout") != 0)
			{
				_resultImages[3].sprite = _imagesForDecisions[7];
			}
			if (Game.GetSave("choice05_leave") != 0)
			{
				_resultImages[4].sprite = _imagesForDecisions[8];
			}
			else if (Game.GetSave("choice05_shovel") != 0)
			{
				_resultImages[4].sprite = _imagesForDecisions[9];
			}
			if (Game.GetSave("choice06_attack") != 0)
			{
				_resultImages[5].sprite = _imagesForDecisions[10];
			}
			else if (Game.GetSave("choice06_sneak") != 0)
			{
				_resultImages[5].sprite = _imagesForDecisions[11];
			}
			if (Game.GetSave("choice07_ammo") != 0)
			{
				_resultImages[6].sprite = _imagesForDecisions[12];
			}
			else if (Game.GetSave("choice07_supply") != 0)
			{
				_resultImages[6].sprite = _imagesForDecisions[13];
			}
			if (Game.GetSave("choice08_kill") != 0)
			{
				_resultImages[7].sprite = _imagesForDecisions[14];
			}
			else if (Game.GetSave("choice08_spare") != 0)
			{
				_resultImages[7].sprite = _imagesForDecisions[15];
			}
			// The ninth image reflects the ending, using sprites 16 to 20.
			if (stored_endingName == "For honor" || stored_endingName == "Za honor")
			{
				_resultImages[8].sprite = _imagesForDecisions[16];
			}
			else if (stored_endingName == "Final Sacrifice" || stored_endingName == "Poświęcenie")
			{
				_resultImages[8].sprite = _imagesForDecisions[17];
			}
			else if (stored_endingName == "Rodion Execution" || stored_endingName == "Egzekucja Rodiona")
			{
				_resultImages[8].sprite = _imagesForDecisions[18];
			}
			else if (stored_endingName == "False Courage" || stored_endingName == "Fałszywa odwaga")
			{
				_resultImages[8].sprite = _imagesForDecisions[19];
			}
			else if (stored_endingName == "K.I.A." || stored_endingName == "K.I.A.")
			{
				_resultImages[8].sprite = _imagesForDecisions[20];
			}
			// Keeps the static overlays flickering every 0.1 seconds for as long as the screen is
			// active.
			InvokeRepeating("StaticAnimations", 0.1f, 0.1f);
			iTween.FadeTo(_credits.gameObject, iTween.Hash("amount", 1f, "time", 2f, "ignoretimescale", true));
			_audio.Play();
			yield return new WaitForSeconds(1f);
			StartCoroutine(UIExtensions.FadeUnscaled(creditsGroup, 1f, 1f));
			yield return new WaitForSeconds(5f);
			_buttonTest.interactable = true;
			_buttonTextTest.GetComponent<Outline>().enabled = true;
			iTween.FadeTo(_buttonTextTest.gameObject, iTween.Hash("amount", 1f, "time", 1f, "ignoretimescale", true));
		}
	}

	/// <summary>
	/// Random UV offsets in 0..50 with tiling of 1 shift the static texture each tick.
	/// </summary>
	private void StaticAnimations()
	{
		foreach (RawImage rawImage in _statics)
		{
			rawImage.uvRect = new Rect(new Vector2(UnityEngine.Random.Range(0f, 50f), UnityEngine.Random.Range(0f, 50f)), new Vector2(1f, 1f));
			rawImage.uvRect = new Rect(new Vector2(UnityEngine.Random.Range(0f, 50f), UnityEngine.Random.Range(0f, 50f)), new Vector2(1f, 1f));
		}
	}
}
