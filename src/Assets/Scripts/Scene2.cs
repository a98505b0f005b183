/*
 * Plays a tape-style scene as a chain of coroutines. Start runs the insert and startup sequence,
 * raises the saved checkpoint to at least 5, then starts the coroutine named "Checkpoint" plus
 * that number. Checkpoint5 plays the opening movie and hands a two-way choice to the decision
 * manager. Each branch records its choice, plays its own movie and then starts Checkpoint8, which
 * opens the interactive scene. The inherited _power flag, currentMOVIE and THEATRE are shared
 * state that each step sets and clears in turn.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Video;
using UnityEngine.UI;

public class Scene2 : VHS_system
{
	public VideoClip _primaryMovieAudio;
	public VideoClip _decisionLeft;
	public VideoClip _decisionRight;
	public VideoClip _endingMovie;
	public Sprite[] _choiceImg;

	/// <summary>
	/// Found in Start and used only by Checkpoint8, so Start must have run before the interactive
	/// scene opens.
	/// </summary>
	InteractiveScene _sceneTest;
	public AudioClip _achievement;
	public Vector2[] _allowedTimestamp;
	public Sprite alienSprite;
	public Button _achievementButton;
	
	// Translation
	string[] decisionL = { "I could take him out before he notices, but he might try to reach for his rifle.",
							"Mogę go zdjąć zanim mnie zauważy, ale pewnie spróbuje sięgnąć po broń."};
	string[] decisionR = { "Maybe I should take his rifle away first, but if he notices...",
							"Z drugiej strony może powinienem zabrać mu AK, ale jeśli mnie zauważy..."};
	
	IEnumerator Start()
	{
		_achievementButton.onClick.AddListener(GetAchievement);
		_sceneTest = FindObjectOfType<InteractiveScene>();
		
		yield return new WaitForSeconds(0.25F);
		// The tape-insert sound and blue screen play only while the _tapeInserted pref is 0.
		// Setting it to 1 first keeps later loads from repeating them.
		if(PlayerPrefs.GetInt("_tapeInserted") == 0)
		{
            PlayerPrefs.SetInt("_tapeInserted", 1);
			yield return new WaitForSeconds(0.25F);
			_blueScreen.enabled = true;
			yield return new WaitForSeconds(0.25F);
			AudioManager.SFX.PlayOneShot(AudioManager.SFX_TapeInsert);
		}
		
		yield return new WaitForSeconds(0.05F);
		AudioManager.SFX.PlayOneShot(AudioManager.SFX_Startup);
		
		VHSLineStart();
		yield return new WaitForSeconds(0.5F);
		VHSLineCancel();
		yield return new WaitForSeconds(0.25F);
		_blueScreen.enabled = false;
		yield return new WaitForSeconds(0.25F);
		
		// A save below 5 is raised to 5 and gets an extra 1.25 s pause. A save of 6, 7 or 8 is
		// left as is, so the scene resumes at that checkpoint.
		if(Game.GetCheckpoint() < 5)
		{
			Save(5);
			yield return new WaitForSeconds(1.25F);
		}
		// The coroutine is looked up by its name string. A saved checkpoint of 7 starts
		// Checkpoint7.
		StartCoroutine("Checkpoint" + Game.GetCheckpoint());
	}

	IEnumerator Checkpoint5()
	{
		ChangeToMovie(_primaryMovieAudio);
		yield return new WaitForSeconds(0.25F);
		_power = true;
		yield return new WaitForSeconds(3.75F);
		AchievementManager.AchievementUnlock(AchievementManager.Achievement.ON_THE_LOOSE);
		// Power stays on until the movie passes 33 s. It is then cut, and the tape is forced back
		// to PLAY before the audio wait.
		yield return new WaitUntil(() => THEATRE.time > 33F);
		_power = false;
		if(_gui.VHS_state != GUIsystem.VHS.PLAY)
			Play();
		// Holds while AudioIsDone returns true, so the choice appears only once it turns false.
		yield return new WaitWhile(() => AudioIsDone());
		
		currentMOVIE = null;
		// Images, prompts and coroutines are paired by index, with 0 on the left and 1 on the
		// right. Calling DecisionLEFT() and DecisionRIGHT() here only builds their iterators;
		// neither body runs until the decision manager starts one.
		_decisionManager.Choice(_choiceImg, new string[]{decisionL[currentLanguage], decisionR[currentLanguage]},
								new IEnumerator[]{DecisionLEFT(), DecisionRIGHT()});
	}

	IEnumerator DecisionLEFT()
	{
		// Each branch passes its own score value and sets its own save flag, then starts its
		// checkpoint after a 0.01 s wait.
		SetScore(176508);
		Game.Save("choice02_barehanded", 1);
		yield return new WaitForSeconds(0.01F);
		StartCoroutine(Checkpoint6());
	}

	IEnumerator DecisionRIGHT()
	{
		SetScore(176509);
		Game.Save("choice02_armed", 1);
		yield return new WaitForSeconds(0.01F);
		StartCoroutine(Checkpoint7());
	}

	/// <summary>
	/// Checkpoint6 and Checkpoint7 differ only in their clip and saved number. Both end by starting
	/// Checkpoint8 by name.
	/// </summary>
	IEnumerator Checkpoint6()
	{
		Save(6);
		ChangeToMovie(_decisionLeft);
		yield return new WaitForSeconds(1.25F);
		_power = true;
		yield return new WaitWhile(() => AudioIsDone());
		currentMOVIE = null;
		StartCoroutine("Checkpoint8");
	}

	IEnumerator Checkpoint7()
	{
		Save(7);
		ChangeToMovie(_decisionRight);
		yield return new WaitForSeconds(1.25F);
		_power = true;
		yield return new WaitWhile(() => AudioIsDone());
		currentMOVIE = null;
		StartCoroutine("Checkpoint8");
	}

	IEnumerator Checkpoint8()
	{
		// The achievement button is hidden for good here, since it can only be used during the
		// right-branch movie (see OnPause_event).
		_achievementButton.gameObject.SetActive(false);
		// The SaveState result decides the path. When it is false, the monologue plays and
		// TimerSave and SaveCheckpoint(8) run at the end. When it is true, all of that is skipped
		// and the interactive scene opens after 0.25 s.
		bool isSaved = SaveState(8);
		_power = false;
		currentMOVIE = null;
		THEATRE.clip = null;
		if(_gui.VHS_state != GUIsystem.VHS.PLAY)
			Play();
		yield return new WaitForSeconds(0.25F);
		if(isSaved == false)
		{
			string[] text1 = {"'My camera should be around here somewhere.'",
								"'Moja kamera musi gdzieś tu być.'"};
			string[] text2 = {"'Photos of surrounding areas should be on it and they might come in handy...'",
								"'Zdjęcia tego miejsca powinny być na kliszy i bez wątpienia się przydadzą.'"};
			string[] text3 = {"'If I make it out alive, I'll show the world what happened here.'",
								"'Pokażę światu co tu się stało. Jeśli uda mi się przeżyć...'"};
			
			yield return new WaitForSeconds(0.25F);
			_gui.Display(text1[currentLanguage], null, 3);
			yield return new WaitForSeconds(3.55F);
			_gui.Display(text2[currentLanguage], null, 4);
			yield return new WaitForSeconds(4.55F);
			_gui.Display(text3[currentLanguage], null, 4);
			
			// The alien hint shows only when game_beaten is nonzero, fewer than 12 aliens are
			// saved and alienPopup is still 0 or less. Saving alienPopup as 1 afterwards stops it
			// from showing again.
			if(Game.GetSave("game_beaten") != 0 && Game.GetSave("_aliens") < 12 && Game.GetSave("alienPopup") <= 0)
			{
				yield return new WaitForSeconds(4.55F);
				string[] langalien1 = {"The country has been invaded by ALIENS!",
										"Kraj został zaatakowany przez KOSMITÓW!"};
				string[] langalien2 = {"Find and click on all 12 of them throughout the game to earn an achievement",
										"Znajdź i kliknij na 12 z nich, aby dostać osiągnięcie. Są ukryci w różnych zakamarkach gry."};
				string[] langalien3 = {"Not all aliens are in the same level; Some are hidden in FMV cutscenes.",
										"Nie wszyscy kosmici znajdują się w jednej sekcji. Niektórzy chowają się na nagraniach."};
				string[] langalien4 = {"In FMV cutscenes: Pause the tape and try looking.",
										"W trakcie nagrania zatrzymaj taśmę i rozejrzyj się."};
										
				_gui.Display(langalien1[currentLanguage], alienSprite, 5);
				yield return new WaitForSeconds(5.75F);
				_gui.Display(langalien2[currentLanguage], alienSprite, 5);
				yield return new WaitForSeconds(5.75F);
				_gui.Display(langalien3[currentLanguage], alienSprite, 5);
                yield return new WaitForSeconds(5.75F);
                _gui.Display(langalien4[currentLanguage], alienSprite, 5);
				yield return new WaitForSeconds(3.75F);
				
				Game.Save("alienPopup", 1);
			}
			else
				yield return new WaitForSeconds(2.75F);
			Game.TimerSave();
			Game.SaveCheckpoint(8);
		}
		
		// Scene 0 is given the full scene list before its transition plays. Mouse input and
		// _interactable are switched on last, so the player can act only after the scene is set
		// up.
		_sceneTest._scene[0].Init(_sceneTest._scene);
		_sceneTest.PlayTransitionStuff(0);
		
		_sceneTest.GetComponent<Interactable_Mouse>().enabled = true;
		_sceneTest._interactable = true;
	}
	
	/// <summary>
	/// Plays the ending movie with a very strong effect at both its start and end, flashes the blue
	/// screen for 0.75 s, then loads level 5 through LoadLevelIfNotCollectorMode.
	/// </summary>
	public IEnumerator Checkpoint9()
	{
		Save(9);
		_power = false;
		if(_gui.VHS_state != GUIsystem.VHS.PLAY)
			Play();
		
		ChangeToMovie(_endingMovie);
		Effect(EffectType.VERY_STRONG);
		yield return new WaitForSeconds(1.25F);
		_power = true;
		yield return new WaitWhile(() => AudioIsDone());
		_power = false;
		currentMOVIE = null;
		if(_gui.VHS_state != GUIsystem.VHS.PLAY)
			Play();
		Effect(EffectType.VERY_STRONG);
		yield return new WaitForSeconds(1.25F);
		_blueScreen.enabled = true;
		
		yield return new WaitForSeconds(0.75F);
		_blueScreen.enabled = false;
		Game.LoadLevelIfNotCollectorMode(5);
	}

	/// <summary>
	/// Plays the item sound, unlocks the achievement and hides the button, so it can be claimed
	/// once per load.
	/// </summary>
	public void GetAchievement()
	{
		AudioManager.SFX.PlayOneShot(AudioManager.SFX_Item);
		AchievementManager.AchievementUnlock(AchievementManager.Achievement.BAD_LIGHTING);
		_achievementButton.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Every pause toggle first disables the button. It is re-enabled, with the cursor shown, only
	/// when pausing during the right-branch movie between 1 and 4 s. For example, a pause at 2.5 s
	/// enables it, while a pause at 5 s, or any unpause, hides the cursor.
	/// </summary>
	protected override void OnPause_event(bool toggle)
	{
		_achievementButton.interactable = false;
		
		if(toggle == true && currentMOVIE == _decisionRight && THEATRE.time > 1 && THEATRE.time < 4)
		{
			CursorTest.ShowCursor();
			_achievementButton.interactable = true;
		}
		else
		{
			CursorTest.HideCursor();
		}
	}
}
