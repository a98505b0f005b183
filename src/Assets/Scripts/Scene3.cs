/*
 * Runs a gun-handling scene. After the tape start-up, the save is raised to checkpoint 10 and the
 * matching Checkpoint coroutine starts by name. Checkpoint10 plays the intro and then enters a
 * loop between two looping interaction clips, each with its own CanvasGroup panel. The public
 * coroutines SafetyToggle, CheckAmmo, FlipGun and TestGun each play a short clip and return to one
 * of the panels. The private safety and loaded flags carry state between these steps, and TestGun
 * moves on to Checkpoint11 only when both are true. A thunderstorm AudioSource plays underneath
 * and is faded with iTween.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Video;

public class Scene3 : VHS_system
{
	[SerializeField] VideoClip _primaryMovieAudio;
	[SerializeField] VideoClip _safetyOff;
	[SerializeField] VideoClip _safetyOn;
	[SerializeField] VideoClip _gunFlip;
	[SerializeField] VideoClip _magazine;
	[SerializeField] VideoClip _gunReady;
	[SerializeField] VideoClip _gunNotWorking;
	[SerializeField] VideoClip _interaction0;
	[SerializeField] VideoClip _interaction1;
	InteractiveScene _sceneTest;
	bool safety;
	/// <summary>
	/// Set true only by CheckAmmo and never reset in this class.
	/// </summary>
	bool loaded;
	[SerializeField] Transform _interactionFirst;
	[SerializeField] Transform _interactionSecond;
	
	public bool hasBinoculars;
	public bool ifDoneCamp;
	public bool ifDoneMansion;
	bool isDoneWithScene;
	
	/// <summary>
	/// True while an interaction clip loops and waits for input; Update reads it to route clicks.
	/// Checkpoint11 sets it false.
	/// </summary>
	bool isIntro;
	[SerializeField] AudioSource thunderstormAudio;
	
	/// <summary>
	/// Only the alpha fades, over 0.25 s. Interactable and blocksRaycasts change at once, so a
	/// panel being hidden stops taking clicks immediately.
	/// </summary>
	void InteractionEnable(bool show, Transform _trans)
	{
		CanvasGroup _group = _trans.GetComponent<CanvasGroup>();
		
		StartCoroutine(_group.FadeUnscaled(show ? 1F : 0F, 0.25F));
		_group.interactable = show;
		_group.blocksRaycasts = show;
	}
	
	IEnumerator Start()
	{
		_sceneTest = FindObjectOfType<InteractiveScene>();
		// Random.value lies in [0, 1], so safety starts true about a quarter of the time. When it
		// starts false, the player must toggle it once before TestGun can succeed.
		safety = Random.value > 0.75F ? true : false;
		
		yield return new WaitForSeconds(0.25F);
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
		
		// A save below 10 is raised to 10, so a fresh entry starts at Checkpoint10 and a save of
		// 11 resumes at Checkpoint11.
		if(Game.GetCheckpoint() < 10)
		{
			Save(10);
			yield return new WaitForSeconds(0.25F);
		}
		StartCoroutine("Checkpoint" + Game.GetCheckpoint());
	}

	IEnumerator Checkpoint10()
	{
		ChangeToMovie(_primaryMovieAudio);
		thunderstormAudio.Play();
		yield return new WaitForSeconds(0.25F);
		_power = true;
		// Waits on the clip position rather than the audio, dropping power 3 s before the end. For
		// a 20 s clip, power drops at 17 s. THEATRE.clip must be set for this check.
		yield return new WaitWhile(() => THEATRE.time < (THEATRE.clip.length - 3D));
		_power = false;
		if(_gui.VHS_state != GUIsystem.VHS.PLAY)
			Play();
		yield return new WaitWhile(() => AudioIsDone());
		
		StartCoroutine("Interaction_First");
	}
	
	IEnumerator Checkpoint11()
	{
		Save(11);
		isIntro = false;
		_power = false;
		if(_gui.VHS_state != GUIsystem.VHS.PLAY)
			Play();
		
		yield return new WaitForSeconds(1.25F);
		
		currentMOVIE = null;
		THEATRE.clip = null;
		
		_sceneTest._scene[0].Init(_sceneTest._scene);
		_sceneTest.PlayTransitionStuff(0);
		
		_sceneTest.GetComponent<Interactable_Mouse>().enabled = true;
		_sceneTest._interactable = true;

        // If the storm is already playing, as after TestGun fades it back up, the method ends
        // here. Otherwise, as when resuming at checkpoint 11, it starts silent and fades to full
        // volume over 1 s.
        if(thunderstormAudio.isPlaying)
            yield break;

		thunderstormAudio.volume = 0F;
		thunderstormAudio.Play();
		iTween.AudioTo(thunderstormAudio.gameObject, iTween.Hash(
										"audioSource", thunderstormAudio,
										"volume", 1F,
										"time", 1F
		));
	}
	
	/// <summary>
	/// Hides the first panel, plays the flip clip and then moves to the second panel's loop.
	/// </summary>
	public IEnumerator FlipGun()
	{
		THEATRE.isLooping = false;
		InteractionEnable(false, _interactionFirst);
		ChangeToMovie(_gunFlip);
		yield return new WaitForSeconds(0.25F);
		_power = true;
		yield return new WaitWhile(() => THEATRE.time < (THEATRE.clip.length - 3D));
		_power = false;
		currentMOVIE = null;
		if(_gui.VHS_state != GUIsystem.VHS.PLAY)
			Play();
		yield return new WaitWhile(() => AudioIsDone());
		
		StartCoroutine("Interaction_Second");
	}
	
	IEnumerator Interaction_First()
	{
        if (!thunderstormAudio.isPlaying)
		    thunderstormAudio.Play();

		isIntro = true;
		// Looping keeps the interaction clip repeating while the panel waits. Each action
		// coroutine turns looping off before changing the clip.
		THEATRE.isLooping = true;
		ChangeToMovie(_interaction0);
		_power = false;
		yield return new WaitForSeconds(0.25F);
		InteractionEnable(true, _interactionFirst);
		InteractionEnable(false, _interactionSecond);
		CursorTest.ShowCursor();
	}
	
	IEnumerator Interaction_Second()
	{
        if (!thunderstormAudio.isPlaying)
            thunderstormAudio.Play();

		isIntro = true;
		THEATRE.isLooping = true;
		ChangeToMovie(_interaction1);
		_power = false;
		yield return new WaitForSeconds(0.25F);
		InteractionEnable(false, _interactionFirst);
		InteractionEnable(true, _interactionSecond);
		CursorTest.ShowCursor();
	}

	public IEnumerator SafetyToggle()
	{
		THEATRE.isLooping = false;
		InteractionEnable(false, _interactionFirst);
		// The clip is picked from the state before the flip. When safety is true, _safetyOff plays
		// and safety ends up false.
		if(safety)
			ChangeToMovie(_safetyOff);
		else
			ChangeToMovie(_safetyOn);
		safety = !safety;
		
		yield return new WaitForSeconds(0.25F);
		_power = true;
		// The action clips cut power 1 s before their end, while the intro and flip clips cut it 3
		// s before.
		yield return new WaitWhile(() => THEATRE.time < (THEATRE.clip.length - 1D));
		_power = false;
		currentMOVIE = null;
		if(_gui.VHS_state != GUIsystem.VHS.PLAY)
			Play();
		yield return new WaitWhile(() => AudioIsDone());
		
		StartCoroutine("Interaction_First");
	}

	public IEnumerator CheckAmmo()
	{
		THEATRE.isLooping = false;
		InteractionEnable(false, _interactionSecond);
		// Set before the clip plays, so loaded stays true even if the player moves on mid-clip.
		loaded = true;
		ChangeToMovie(_magazine);
		
		yield return new WaitForSeconds(0.25F);
		_power = true;
		yield return new WaitWhile(() => THEATRE.time < (THEATRE.clip.length - 1D));
		_power = false;
		currentMOVIE = null;
		if(_gui.VHS_state != GUIsystem.VHS.PLAY)
			Play();
		yield return new WaitWhile(() => AudioIsDone());
		
		StartCoroutine("Interaction_Second");
	}

	public IEnumerator TestGun()
	{
		bool isDone = false;
		THEATRE.isLooping = false;
		InteractionEnable(false, _interactionSecond);
		// Only safety and loaded both true succeeds. In that case the storm fades to silent over 1
		// s under _gunReady and isDone is recorded. Any other combination plays _gunNotWorking and
		// returns to the first panel.
		if(safety && loaded)
		{
			iTween.AudioTo(thunderstormAudio.gameObject, iTween.Hash(
											"audioSource", thunderstormAudio,
											"volume", 0F,
											"time", 1F
			));
			ChangeToMovie(_gunReady);
			isDone = true;
		}
		else
			ChangeToMovie(_gunNotWorking);
			
		yield return new WaitForSeconds(0.25F);
		_power = true;
		yield return new WaitWhile(() => THEATRE.time < (THEATRE.clip.length - 1D));
		_power = false;
		currentMOVIE = null;
		if(_gui.VHS_state != GUIsystem.VHS.PLAY)
			Play();
		yield return new WaitWhile(() => AudioIsDone());
		
		if(!isDone)
			StartCoroutine("Interaction_First");
		else
		{
			// The storm fades back to full volume before Checkpoint11 starts. Checkpoint11 then
			// finds it playing and skips its own fade-in.
			iTween.AudioTo(thunderstormAudio.gameObject, iTween.Hash(
											"audioSource", thunderstormAudio,
											"volume", 1F,
											"time", 1F
			));
			StartCoroutine("Checkpoint11");
		}
	}
	
	void Update()
	{
		// Runs the base per-frame work first. Then, while isIntro is true, the gamepad down button
		// or the left mouse button triggers the current interaction.
		base.Update();
		
		if(isIntro)
		{
			if(InputOperator.Input.buttonDOWN.WasPressed || Input.GetMouseButtonDown(0))
				Interaction_ForGamepad.Interact();
		}
	}
}
