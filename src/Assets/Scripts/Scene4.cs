/*
 * Drives a quick-time-event sequence followed by a two-way choice. Start plays the tape start-up:
 * a fresh entry (checkpoint below 12) gets a random 1–3 s of static, while a resume gets a short
 * one. It then starts the Checkpoint coroutine named by the save. Checkpoint12 chains three QTEs
 * on one movie, with each win resuming playback up to the next timestamp. A miss at the first QTE
 * plays a game-over clip, while a miss at either later QTE leads to the Checkpoint13 ultimatum.
 * Clearing all three runs Checkpoint16 and loads level 7, and the ultimatum's choice leads to
 * Checkpoint14 or Checkpoint15.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Video;

public class Scene4 : VHS_system
{
	public VideoClip _primaryMovieData;
	public VideoClip _fail;
	public VideoClip _ultimatum;
	public VideoClip _choiceLEFT;
	public VideoClip _choiceRIGHT;
	public VideoClip _secondaryMovieData;
	public Sprite[] _choiceImg;
	
	IEnumerator Start()
	{
		// Only a fresh entry is saved as 12 and gets the insert sequence and longer static. Later
		// checkpoints skip straight to the short start-up.
		if(Game.GetCheckpoint() < 12)
		{
			Save(12);
			if(PlayerPrefs.GetInt("_tapeInserted") == 0)
			{
				PlayerPrefs.SetInt("_tapeInserted", 1);
				yield return new WaitForSeconds(0.25F);
				_blueScreen.enabled = true;
				yield return new WaitForSeconds(0.25F);
				AudioManager.SFX.PlayOneShot(AudioManager.SFX_TapeInsert);
			}
			yield return new WaitForSeconds(0.75F);

			VHSLineStart();
			// The float overload of Random.Range returns a value from 1 to 3, so the static lasts
			// a random time in that span.
			yield return new WaitForSeconds(Random.Range(1F, 3F));
			_blueScreen.enabled = false;
			AudioManager.SFX.PlayOneShot(AudioManager.SFX_Startup);
		}
		else
		{
			yield return new WaitForSeconds(0.05F);
			AudioManager.SFX.PlayOneShot(AudioManager.SFX_Startup);
			
			VHSLineStart();
			yield return new WaitForSeconds(0.5F);
		}
		VHSLineCancel();
		yield return new WaitForSeconds(0.25F);
		
		StartCoroutine("Checkpoint" + Game.GetCheckpoint());
	}
	
	IEnumerator Checkpoint12()
	{
		ChangeToMovie(_primaryMovieData);
		yield return new WaitForSeconds(0.25F);
		_power = true;
		// Power runs the opening movie up to 7 s, then is cut with currentMOVIE cleared and the
		// tape forced to PLAY. The first QTE starts once playback passes 9 s.
		yield return new WaitUntil(() => THEATRE.time > 7D);
		currentMOVIE = null;
		_power = false;
		if(_gui.VHS_state != GUIsystem.VHS.PLAY)
			Play();
		yield return new WaitUntil(() => THEATRE.time > 9D);
		
		// Both outcome iterators are built here, but neither body runs until the QTE starts one of
		// them.
		_qte.QTE_Event(QTE.QTE_Type.LEFT, 2F, Checkpoint1_win(), Checkpoint1_lose());
	}
	
	IEnumerator Checkpoint1_win()
	{
		yield return new WaitForSeconds(0.25F);
		_power = true;
		// Reassigns currentMOVIE to the clip still loaded in THEATRE instead of loading a new one,
		// so the same movie carries on toward the 22 s mark.
		currentMOVIE = THEATRE.clip;
		yield return new WaitUntil(() => THEATRE.time > 22D);
		currentMOVIE = null;
		_power = false;
		if(_gui.VHS_state != GUIsystem.VHS.PLAY)
			Play();
		yield return new WaitUntil(() => THEATRE.time > 25D);
		
		_qte.QTE_Event(QTE.QTE_Type.UP, 1.5F, Checkpoint2_win(), Checkpoint13());
	}
	
	IEnumerator Checkpoint1_lose()
	{
		ChangeToMovie(_fail);
		// The killed counter goes up by one on each failure.
		Game.Save("killed", Game.GetSave("killed") + 1);
		yield return new WaitForSeconds(1.25F);
		_power = true;
		yield return new WaitWhile(() => AudioIsDone());
		currentMOVIE = null;
		THEATRE.isLooping = false;
		if(_gui.VHS_state != GUIsystem.VHS.PLAY)
			Play();
		// Nothing is started after the game-over text, so the scene waits until the player
		// rewinds.
		Effect(EffectType.VERY_STRONG);
		string[] gameoverText = { "Rewind and try again.", "Cofnij taśmę i spróbuj ponownie." };
		_gui.Display(gameoverText[currentLanguage], _gui.defaultSprite(1));
	}
	
	IEnumerator Checkpoint13()
	{
		string[] text1 = {
			"'You must be a good photographer, you have good aim; I like your style, but I'm gonna be blunt:'",
			"'Jesteś dobrym fotografem. Masz niezłe oko. Podobasz mi się, ale postawię sprawę jasno:'"
		};
		string[] text2 = {
			"'You either join me; Or I put a bullet through your skull. It's a pretty simple ultimatum.'",
			"'Dołączysz do mnie albo rozwalę Ci łeb. To bardzo proste ultimatum.'"
		};
		string[] decisionL = {
			"Accepting the offer would make me live another day; But...",
			"Dołączenie do nich sprawi że przeżyję, ale..."
		};
		string[] decisionR = {
			"Declining their offer would be the end of me, but at least I won't have to do their dirty work.",
			"Odrzucenie oferty skończy się tragicznie, ale przynajmniej nie będę musiał wykonywać ich brudej roboty."
		};
		
		ChangeToMovie(_ultimatum);
		// Reached from a miss at either later QTE. The timer and checkpoint 13 are saved here
		// directly.
		Game.TimerSave();
		Game.SaveCheckpoint(13);
		yield return new WaitForSeconds(0.25F);
		_power = true;
		// The first line appears about 3 s into the movie (0.25 + 2.75 s) and the second 6 s after
		// that.
		yield return new WaitForSeconds(2.75F);
		_gui.Display(text1[currentLanguage], null, 5);
		yield return new WaitForSeconds(6F);
		_gui.Display(text2[currentLanguage], null, 4);
		yield return new WaitWhile(() => THEATRE.time < (THEATRE.clip.length - 1D));
		_power = false;
		currentMOVIE = null;
		if(_gui.VHS_state != GUIsystem.VHS.PLAY)
			Play();
		yield return new WaitWhile(() => AudioIsDone());
		
		// Index 0 is accepting the offer and index 1 is declining, matching DecisionLEFT and
		// DecisionRIGHT.
		_decisionManager.Choice(_choiceImg, new string[]{decisionL[currentLanguage], decisionR[currentLanguage]},
								new IEnumerator[]{DecisionLEFT(), DecisionRIGHT()});
	}
	
	IEnumerator Checkpoint2_win()
	{
		yield return new WaitForSeconds(1.25F);
		_power = true;
		currentMOVIE = THEATRE.clip;
		yield return new WaitUntil(() => THEATRE.time > 40F);
		_power = false;
		currentMOVIE = null;
		if(_gui.VHS_state != GUIsystem.VHS.PLAY)
			Play();
		yield return new WaitUntil(() => THEATRE.time > 48D);
		
		_qte.QTE_Event(QTE.QTE_Type.DOWN, 3.5F, Checkpoint3_win(), Checkpoint13());
	}
	
	IEnumerator Checkpoint3_win()
	{
		yield return new WaitForSeconds(1.25F);
		_power = true;
		currentMOVIE = THEATRE.clip;
		yield return new WaitWhile(() => AudioIsDone());
		
		StartCoroutine(Checkpoint16());
		Debug.Log("done");
	}
	
	// Decision RIGHT
	IEnumerator DecisionRIGHT()
	{
		SetScore(184127);
		Game.Save("choice03_decline", 1);
		yield return new WaitForSeconds(0.01F);
		// The checkpoint is saved before its movie starts: 14 for declining and 15 for accepting.
		Save(14);
		StartCoroutine(Checkpoint14());
	}
	
	// Decision LEFT
	IEnumerator DecisionLEFT()
	{
		SetScore(184126);
		Game.Save("choice03_accept", 1);
		yield return new WaitForSeconds(0.01F);
		Save(15);
		StartCoroutine(Checkpoint15());
	}
	
	IEnumerator Checkpoint14()
	{
		ChangeToMovie(_choiceRIGHT);
		yield return new WaitForSeconds(1.25F);
		AchievementManager.AchievementUnlock(AchievementManager.Achievement.REJECTING_THE_OFFER);
		_power = true;
		yield return new WaitWhile(() => AudioIsDone());
		currentMOVIE = null;
		Debug.Log("done_decline");
		string[] ending_translation = {
			"<color=yellow>Never</color>",
			"<color=yellow>Nigdy</color>"
		};
		Game.Save("ending_never", 1);
		// Only the current language's entry in Game.ending is replaced with the colour-tagged
		// word.
		Game.ending[currentLanguage] = ending_translation[currentLanguage];
		Game.LoadLevelIfNotCollectorMode(2);
	}
	
	IEnumerator Checkpoint15()
	{
		ChangeToMovie(_choiceLEFT);
		yield return new WaitForSeconds(1.25F);
		AchievementManager.AchievementUnlock(AchievementManager.Achievement.JOINING_THE_FORCE);
		_power = true;
		yield return new WaitWhile(() => AudioIsDone());
		Debug.Log("done_accept");
		
		// Unlike the decline branch, this branch sets no ending text before loading level 14.
		Game.LoadLevelIfNotCollectorMode(14);
	}
	
	IEnumerator Checkpoint16()
	{
		string[] text1 = { "It was too late to run away.", "Na ucieczkę było już za późno." };
		string[] text2 = { "The entire town was overrun by enemy soldiers.", "Całe miasto zostało zajęte przez wrogich żołnierzy." };
		string[] text3 = {
			"I decided to stay low, behind the enemy lines. Hoping that I could get back home.",
			"Postanowiłem zostać za linią wrogą. Mając nadzieję, że pewnego dnia wrócę do domu."
		};
		string[] text4 = { "But that's when I knew...", "Ale wtedy już wiedziałem..." };
		string[] text5 = { "The war has begun.", "Wojna się rozpoczęła." };
		
		Save(16);
		ChangeToMovie(_secondaryMovieData);
		yield return new WaitForSeconds(1.25F);
		_power = true;
		yield return new WaitWhile(() => AudioIsDone());
		// THEATRE is disabled after the movie so that only the text lines show. Each wait is the
		// display time plus 0.5 s, for example 4 s shown and then 4.5 s waited.
		THEATRE.enabled = false;
		
		_gui.Display(text1[currentLanguage], null, 4);
		yield return new WaitForSeconds(4.5F);
		_gui.Display(text2[currentLanguage], null, 4);
		yield return new WaitForSeconds(4.5F);
		_gui.Display(text3[currentLanguage], null, 5);
		yield return new WaitForSeconds(5.5F);
		_gui.Display(text4[currentLanguage], null, 4);
		yield return new WaitForSeconds(4.5F);
		_gui.Display(text5[currentLanguage], null, 4);
		yield return new WaitForSeconds(4.5F);
		
		Debug.Log("doneWithSTILLALIVE");
		Game.LoadLevelIfNotCollectorMode(7);
	}
}
