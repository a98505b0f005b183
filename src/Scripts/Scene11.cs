/*
 * Drives one chapter of a tape-styled interactive film as a chain of coroutines keyed by a saved
 * checkpoint number. Start plays an intro, then launches the coroutine named "Checkpoint" plus the
 * saved number, so a resumed game jumps straight to that step. Checkpoint32 may open a search
 * scene that scatters pickups; CheckIfEnough closes it once _items reaches the target, and FadeOut
 * hands over to Checkpoint33. That step offers a two-way choice whose branches save a flag and
 * play their clip, then EndingDetermine reads the stored choice flags to pick one of four ending
 * coroutines, each of which ends by loading level 2.
 */
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;
using System.Collections;

public class Scene11 : VHS_system
{

	/// <summary>
	/// Compared in CheckIfEnough against 4 for the ammo search or 6 for the supply search, matching
	/// the 4 ammo or 3 cans, 2 bottles and 1 bandage that Checkpoint32 activates.
	/// </summary>
	public int _items;

	public VideoClip _primaryMovieData;
	public VideoClip _choiceLEFT, _choiceRIGHT;
	public VideoClip ENDING_Neutral;
	public VideoClip ENDING_2;
	public VideoClip ENDING_3;
	public VideoClip ENDING_TRUE;

	public Sprite[] _choiceImg;
	private InteractiveScene _sceneTest;
	
	/// <summary>
	/// Checkpoint32 reveals a pickup by activating its parent object, so an entry whose parent is
	/// already active in the hierarchy counts as already placed.
	/// </summary>
	public Interactable_Pickup3[] _ammo, _cans, _bottles, _bandages;

	#region Basics

	/// <summary>
	/// A checkpoint below 32 means the chapter is entered fresh, so 32 is saved and the long tape
	/// intro plays; otherwise only a short startup effect runs before resuming.
	/// </summary>
	private IEnumerator Start()
	{
		_sceneTest = FindObjectOfType<InteractiveScene>();
		if (Game.GetCheckpoint() < 32)
		{
			Save(32);
			// The PlayerPrefs flag is set before the waits, so the blue screen and insert sound
			// play only the first time it is seen as 0.
			if (PlayerPrefs.GetInt("_tapeInserted") == 0)
			{
				PlayerPrefs.SetInt("_tapeInserted", 1);
				yield return new WaitForSeconds(0.25f);
				_blueScreen.enabled = true;
				yield return new WaitForSeconds(0.25f);
				AudioManager.SFX.PlayOneShot(AudioManager.SFX_TapeInsert);
			}
			yield return new WaitForSeconds(0.75f);
			VHSLineStart();
			yield return new WaitForSeconds(Random.Range(1f, 3f));
			_blueScreen.enabled = false;
			AudioManager.SFX.PlayOneShot(AudioManager.SFX_Startup);
		}
		else
		{
			yield return new WaitForSeconds(0.05f);
			AudioManager.SFX.PlayOneShot(AudioManager.SFX_Startup);
			VHSLineStart();
			yield return new WaitForSeconds(0.5f);
		}
		VHSLineCancel();
		yield return new WaitForSeconds(0.25f);
		// Dispatch by name relies on methods called Checkpoint32 to Checkpoint39; for example a
		// saved 35 resumes at Checkpoint35 and skips the choice.
		StartCoroutine("Checkpoint" + Game.GetCheckpoint());

	}
	#endregion

	/// <summary>
	/// The branch follows the same choice07 flags Checkpoint32 used. For example, with
	/// choice07_ammo set and _items at 5, the first test fails and the second still needs 6, so
	/// nothing happens yet.
	/// </summary>
	public void CheckIfEnough()
	{
		if(Game.GetSave("choice07_ammo") != 1 && _items >= 4)
		{
			string[] _text = { "Only four. It's better than nothing...", "Tylko cztery. Lepszy rydz niż nic..." };
			// Pause and scene interaction are shut off before the fade so no further pickups or
			// menu can interrupt the hand-off to Checkpoint33.
			Game.allowedPause = false;
			_sceneTest._interactable = false;
			_gui.Display(_text[currentLanguage], null, 3);
			StartCoroutine(FadeOut());
		}
		else if(Game.GetSave("choice07_supply") != 1 && _items >= 6)
		{
			string[] _text = { "Thank God. I should get back to the outpost before in gets dark.", "Dzięki Bogu. Powinienem wracać na posterunek zanim zapadnie zmrok." };
			Game.allowedPause = false;
			_sceneTest._interactable = false;
			_gui.Display(_text[currentLanguage], null, 3);
			StartCoroutine(FadeOut());
		}
	}

	/// <summary>
	/// Every button in every scene image loses raycasting on itself and its parent, becomes
	/// non-interactable and hides its InteractiveEvent, so clicks cannot land during the
	/// half-second fade.
	/// </summary>
	private IEnumerator FadeOut()
	{
		_sceneTest.Mouse.enabled = false;
		Button[] _buttons = null;
		foreach (InteractiveScene.Scene item in _sceneTest._scene)
		{
			_buttons = item._img.GetComponentsInChildren<Button>();
			foreach (Button button in _buttons)
			{
				if (button.transform.parent.GetComponent<Image>() != null)
				{
					button.transform.parent.GetComponent<Image>().raycastTarget = false;
				}
				if (button.GetComponent<Image>() != null)
				{
					button.GetComponent<Image>().raycastTarget = false;
				}
				button.interactable = false;
				if (button.GetComponent<InteractiveEvent>() != null)
				{
					button.GetComponent<InteractiveEvent>().Show(false);
				}
			}
		}
		foreach (InteractiveScene.Scene scene in _sceneTest._scene)
		{
			// ignoretimescale lets the fade run even while the time scale is zero.
			iTween.FadeTo(scene._img.gameObject, iTween.Hash("amount", 0f, "time", 0.5f, "ignoretimescale", true));
		}
		_sceneTest.PlayTransitionStuff(-1, 2);
		// Four seconds covers the three-second message and the fade before the next movie starts.
		yield return new WaitForSeconds(4f);
		StartCoroutine(Checkpoint33());
	}

	private IEnumerator Checkpoint32()
	{
		int random_index = 0;
		currentMOVIE = null;
		THEATRE.clip = null;
		// && binds tighter than ||, so this reads as (ammo flag and extraAmmo both unset) or
		// (supply flag and extraSupplies both unset); otherwise the search is skipped.
		if(Game.GetSave("choice07_ammo") != 1 && Game.GetSave("extraAmmo") != 1 || Game.GetSave("choice07_supply") != 1 && Game.GetSave("extraSupplies") != 1)
		{
			if (Game.GetSave("choice07_ammo") != 1)
			{
				if(Game.GetSave("choice06_attack") != 1)
				{
					string[] _text = { "I had a few spare bullets. They must've fell out of my pocket somewhere here.", "Miałem kilka zapasowych pocisków. Musiały wypaść mi z kieszeni gdzieś tutaj." };
					_gui.Display(_text[currentLanguage], null, 4);
				}
				else
				{
					string[] _text = { "That sniper probably had some spare bullets here. I need to find them.", "Tamten snajper najprawdopodobniej miał tu kilka pocisków. Muszą gdzieś tu być." };
					_gui.Display(_text[currentLanguage], null, 4);
				}
				yield return new WaitForSeconds(3.25f);
				for (int i = 0; i < 4; i++)
				{
					// Rerolling until an inactive parent is found keeps the four picks distinct;
					// it only finishes if _ammo holds at least four entries whose parents are
					// inactive.
					do
					{
						random_index = Random.Range(0, _ammo.Length);
					}
					while (_ammo[random_index].transform.parent.gameObject.activeInHierarchy);
					_ammo[random_index].transform.parent.gameObject.SetActive(true);

				}		
				// The ammo search opens scene image 0 and the supply search image 3, each
				// initialised with the whole scene list.
				_sceneTest._scene[0].Init(_sceneTest._scene, true);
				_sceneTest.PlayTransitionStuff(0, 0);
				_sceneTest.GetComponent<Interactable_Mouse>().enabled = true;
				_sceneTest._interactable = true;
			}
			else
			{
				string[] _text = { "They packed up their things and went away from here, but maybe they left something behind?", "Spakowali swoje rzeczy i wyjechali, ale może zostawili coś za sobą?" };
				_gui.Display(_text[currentLanguage], null, 5);
				yield return new WaitForSeconds(3.25f);
				for (int i = 0; i < 3; i++)
				{
					do
					{
						random_index = Random.Range(0, _cans.Length);
					}
					while (_cans[random_index].transform.parent.gameObject.activeInHierarchy);
					_cans[random_index].transform.parent.gameObject.SetActive(true);
				}
				for (int i = 0; i < 2; i++)
				{
					do
					{
						random_index = Random.Range(0, _bottles.Length);
					}
					while (_bottles[random_index].transform.parent.gameObject.activeInHierarchy);
					_bottles[random_index].transform.parent.gameObject.SetActive(true);
				}
				// A single bandage is placed, so no reroll is needed here.
				random_index = Random.Range(0, _bandages.Length);
				_bandages[random_index].transform.parent.gameObject.SetActive(true);

				_sceneTest._scene[3].Init(_sceneTest._scene, true);
				_sceneTest.PlayTransitionStuff(0, 0);
				_sceneTest.GetComponent<Interactable_Mouse>().enabled = true;
				_sceneTest._interactable = true;
			}
		}
		else
		{
			StartCoroutine(Checkpoint33());
		}
	}


	/// <summary>
	/// The dialogue arrays hold English at index 0 and Polish at index 1, picked by
	/// currentLanguage. Calling ChoiceLEFT() and ChoiceRIGHT() only creates the enumerators;
	/// neither body runs until the decision manager starts one.
	/// </summary>
	private IEnumerator Checkpoint33()
	{
		CursorTest.HideCursor();
		string[] decisionTXT_1 = { "He is a part of this war, and in war there will be bloodshed", "Jest częścią tej wojny, a w takowej zawsze poleje się krew" };
		string[] decisionTXT_2 = { "... but maybe he deserves a chance?", "...ale może zasługuje na drugą szansę?" };
		Save(33);
		ChangeToMovie(_primaryMovieData);
		yield return new WaitForSeconds(0.25f);
		_power = true;
		// Waits until one second before the clip's end; for a 60-second clip it resumes at 59
		// seconds.
		yield return new WaitWhile(() => { return THEATRE.time < THEATRE.clip.length - 1; });
		_power = false;
		currentMOVIE = null;
		if (_gui.VHS_state != GUIsystem.VHS.PLAY)
		{
			Play();
		}
		yield return new WaitWhile(() => { return AudioIsDone(); });
		_decisionManager.Choice(_choiceImg, new string[] { decisionTXT_1[currentLanguage], decisionTXT_2[currentLanguage] }, new IEnumerator[2] { ChoiceLEFT(), ChoiceRIGHT() });
	}

	private IEnumerator ChoiceLEFT()
	{
		SetScore(193035);

		// This flag is what EndingDetermine tests for the first ending branch.
		Game.Save("choice08_kill", 1);
		yield return new WaitForSeconds(0.01f);
		StartCoroutine(Checkpoint34());
	}

	private IEnumerator ChoiceRIGHT()
	{
		SetScore(193036);

		Game.Save("choice08_spare", 1);
		yield return new WaitForSeconds(0.01f);
		StartCoroutine(Checkpoint35());
	}

	/// <summary>
	/// Checkpoint34 and Checkpoint35 differ only in the saved number and the clip; both unlock the
	/// same achievement before EndingDetermine runs.
	/// </summary>
	private IEnumerator Checkpoint34()
	{
		Save(34);
		ChangeToMovie(_choiceLEFT);
		yield return new WaitForSeconds(1.25f);
		AchievementManager.AchievementUnlock(AchievementManager.Achievement.CRUSHED_HOPES, true);
		_power = true;
		yield return new WaitWhile(() => { return AudioIsDone(); });
		currentMOVIE = null;
		if (_gui.VHS_state != GUIsystem.VHS.PLAY)
		{
			Play();
		}
		_power = false;
		// EndingDetermine

		EndingDetermine();
	}

	private IEnumerator Checkpoint35()
	{
		Save(35);
		ChangeToMovie(_choiceRIGHT);
		yield return new WaitForSeconds(1.25f);
		AchievementManager.AchievementUnlock(AchievementManager.Achievement.CRUSHED_HOPES, true);
		_power = true;
		yield return new WaitWhile(() => { return AudioIsDone(); });
		currentMOVIE = null;
		if (_gui.VHS_state != GUIsystem.VHS.PLAY)
		{
			Play();
		}

		_power = false;
		EndingDetermine();
	}

	/// <summary>
	/// The first matching branch wins, so order matters. For example, armed, knockout, spare and
	/// shovel all set with choice07_supply set but extraAmmo unset fails all three tests and falls
	/// through to Checkpoint36.
	/// </summary>
	private void EndingDetermine()
	{
		if (Game.GetSave("choice02_barehanded") == 1 && Game.GetSave("choice04_kill") == 1 && Game.GetSave("choice08_kill") == 1 &&
			Game.GetSave("choice05_shovel") != 1 && Game.GetSave("choice07_supply") == 1 && Game.GetSave("choice07_ammo") != 1)

		{
			StartCoroutine(Checkpoint37());
		}
		else if (Game.GetSave("choice02_armed") == 1 && Game.GetSave("choice04_knockout") == 1 && Game.GetSave("choice08_spare") == 1 &&
			Game.GetSave("choice05_shovel") != 1 && Game.GetSave("choice07_supply") == 1 && Game.GetSave("choice07_ammo") != 1)
		{
			StartCoroutine(Checkpoint38());
		}
		else if (Game.GetSave("choice02_armed") == 1 && Game.GetSave("choice04_knockout") == 1 && Game.GetSave("choice08_spare") == 1 &&
			Game.GetSave("choice05_shovel") == 1 && (Game.GetSave("choice07_supply") == 1 && Game.GetSave("extraAmmo") == 1 ||
			Game.GetSave("choice07_ammo") == 1 && Game.GetSave("extraSupplies") == 1))
		{
			StartCoroutine(Checkpoint39());
		}
		else
		{
			StartCoroutine(Checkpoint36());
		}
	}

	private IEnumerator Checkpoint36()
	{
		string[] _text = { "Dimitri: The war is over...", "Dimitri: Wojna się skończyła..." };
		// Unlike the choice steps, endings save through Game.SaveCheckpoint after Game.TimerSave
		// rather than through Save.
		Game.TimerSave();
		Game.SaveCheckpoint(36);
		ChangeToMovie(ENDING_Neutral);
		_power = true;
		yield return new WaitForSeconds(1.25f);
		if(!MainMenu.skipEnding)
		{
			AchievementManager.AchievementUnlock(AchievementManager.Achievement.ITS_NOT_OVER, true);
		}
		// With the 1.25 seconds before, the closing line appears 75.75 seconds into the clip.
		yield return new WaitForSeconds(74.5f);
		_gui.Display(_text[currentLanguage], null, 3);
		yield return new WaitWhile(() => { return AudioIsDone(); });
		_power = false;
		currentMOVIE = null;
		if (_gui.VHS_state != GUIsystem.VHS.PLAY)
		{
			Play();
		}
		yield return new WaitForSeconds(2f);
		// The ending name and its flag are recorded only when the ending was not skipped, but
		// level 2 is loaded either way.
		if(!MainMenu.skipEnding)
		{
			string[] _endingName = { "All lies", "Same kłamstwa" };
			// Only the slot for the current language is written.
			Game.ending[currentLanguage] = _endingName[currentLanguage];
			Game.Save("ending_neutral", 1);
		}
		Game.LoadLevelIfNotCollectorMode(2);
	}

	private IEnumerator Checkpoint37()
	{
		Game.TimerSave();
		Game.SaveCheckpoint(37);
		ChangeToMovie(ENDING_2);
		yield return new WaitForSeconds(1.25f);
		if (!MainMenu.skipEnding)
		{
			AchievementManager.AchievementUnlock(AchievementManager.Achievement.BLEEDING_OUT, true);
		}
		_power = true;
		yield return new WaitWhile(() => { return AudioIsDone(); });
		_power = false;
		currentMOVIE = null;
		if (_gui.VHS_state != GUIsystem.VHS.PLAY)
		{
			Play();
		}
		yield return new WaitForSeconds(2f);
		if(!MainMenu.skipEnding)
		{
			string[] _endingName = { "Bleeding out", "Wykrwawiając się" };
			Game.ending[currentLanguage] = _endingName[currentLanguage];
			Game.Save("ending_bleed", 1);
		}
		Game.LoadLevelIfNotCollectorMode(2);
	}

	private IEnumerator Checkpoint38()
	{
		Game.TimerSave();
		Game.SaveCheckpoint(38);
		ChangeToMovie(ENDING_3);
		yield return new WaitForSeconds(1.25f);
		if (!MainMenu.skipEnding)
		{
			AchievementManager.AchievementUnlock(AchievementManager.Achievement.THE_FALL, true);
		}
		_power = true;
		yield return new WaitWhile(() => { return AudioIsDone(); });
		_power = false;
		currentMOVIE = null;
		if (_gui.VHS_state != GUIsystem.VHS.PLAY)
		{
			Play();
		}
		yield return new WaitForSeconds(2f);
		if(!MainMenu.skipEnding)
		{
			string[] _endingName = { "The fall", "Jesień" };
			Game.ending[currentLanguage] = _endingName[currentLanguage];
			Game.Save("ending_fall", 1);
		}
		Game.LoadLevelIfNotCollectorMode(2);
	}

	private IEnumerator Checkpoint39()
	{
		Game.TimerSave();
		Game.SaveCheckpoint(39);
		ChangeToMovie(ENDING_TRUE);
		// This ending alone prepares the clip and waits for isPrepared before the timed wait
		// starts.
		THEATRE.Prepare();
		yield return new WaitUntil(() => { return THEATRE.isPrepared; });
		yield return new WaitForSeconds(1.25f);
		if (!MainMenu.skipEnding)
		{
			AchievementManager.AchievementUnlock(AchievementManager.Achievement.THERES_STILL_HOPE, true);
		}
		_power = true;
		yield return new WaitWhile(() => { return AudioIsDone(); });
		currentMOVIE = null;
		if (_gui.VHS_state != GUIsystem.VHS.PLAY)
		{
			Play();
		}
		_power = false;
		yield return new WaitForSeconds(2f);
		if(!MainMenu.skipEnding)
		{
			// The colour tag is rich text, so it shows yellow wherever the name is drawn with rich
			// text enabled.
			string[] _endingName = { "<color=yellow>Hope</color>", "<color=yellow>Nadzieja</color>" };
			Game.ending[currentLanguage] = _endingName[currentLanguage];
			Game.Save("ending_true", 1);
		}
		Game.LoadLevelIfNotCollectorMode(2);
	}
}
