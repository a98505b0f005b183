/*
 * Runs one tape segment as a chain of coroutines. Start plays the tape-insert and startup effects,
 * then starts the CheckpointN coroutine named after the stored checkpoint. Checkpoint17 plays the
 * main clip and offers a two-way choice. Each decision coroutine records a flag and a checkpoint,
 * then starts Checkpoint18 or Checkpoint19. Those play their branch clip and load level 8.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Video;

public class Scene5 : VHS_system
{
    public VideoClip _primaryMovieData;
    public VideoClip _choiceLEFT;
    public VideoClip _choiceRIGHT;
    public Sprite[] _choiceImg;

    private IEnumerator Start()
    {
        yield return new WaitForSeconds(0.75f);

        VHSLineStart();

        // The insert effects play only while the PlayerPrefs flag is 0, and the flag is set to 1
        // before the first yield.
        if (PlayerPrefs.GetInt("_tapeInserted") == 0)
        {
            PlayerPrefs.SetInt("_tapeInserted", 1);

            yield return new WaitForSeconds(0.25f);
            _blueScreen.enabled = true;
            yield return new WaitForSeconds(0.25f);
            AudioManager.SFX.PlayOneShot(AudioManager.SFX_TapeInsert);
        }

        // Below 17 means the segment is entered fresh: checkpoint 17 is saved and the startup
        // sound waits a random 1 to 3 seconds. A resumed checkpoint gets the short 0.05 s start
        // instead.
        if (Game.GetCheckpoint() < 17)
        {
            Save(17);

            yield return new WaitForSeconds(Random.Range(1.00f, 3.00f));
            AudioManager.SFX.PlayOneShot(AudioManager.SFX_Startup);
        }
        else
        {
            yield return new WaitForSeconds(0.05f);
            AudioManager.SFX.PlayOneShot(AudioManager.SFX_Startup);

            VHSLineStart();

            yield return new WaitForSeconds(0.50f);
        }

        _blueScreen.enabled = false;
        VHSLineCancel();

        yield return new WaitForSeconds(0.25f);

        // Unity starts the coroutine by its name, so a stored checkpoint of 18 runs Checkpoint18.
        // The number must match a CheckpointN method in this class.
        StartCoroutine("Checkpoint" + Game.GetCheckpoint());
    }

    private IEnumerator Checkpoint17()
    {
        string[] decisionL = { "I could kill him where he stands, but ...", "Mógłbym zabić go już teraz, ale..." };
        string[] decisionR = {  "The guard might not be malicious, maybe I should just knock him out?", 
                                "Ten strażnik nie wygląda na groźnego, więc może powinienem go ogłuszyć?" };

        ChangeToMovie(_primaryMovieData);
        yield return new WaitForSeconds(0.25f);
        _power = true;
        // Waits until playback is within one second of the clip's end. For a 95 s clip the wait
        // ends at 94 s.
        yield return new WaitWhile(() => THEATRE.time < THEATRE.clip.length - 1);
        _power = false;
        currentMOVIE = null;
        if (_gui.VHS_state != GUIsystem.VHS.PLAY) Play();

        yield return new WaitWhile(() => AudioIsDone());

        // The arrays pair by index: the first image, text and coroutine form the left option.
        // Calling DecisionLEFT() and DecisionRIGHT() here only builds iterators, so neither one's
        // saves run at this line. currentLanguage selects entry 0 (English) or 1 (Polish).
        _decisionManager.Choice(_choiceImg, new string[] { decisionL[currentLanguage], decisionR[currentLanguage] }, new IEnumerator[] { DecisionLEFT(), DecisionRIGHT() });
    }

    private IEnumerator DecisionRIGHT()
    {
        // Save(18) comes before Checkpoint18 starts, so Start's dispatch on Game.GetCheckpoint()
        // can re-enter the branch clip instead of the choice.
        SetScore(184828);
        Game.Save("choice04_knockout", 1);
        yield return new WaitForSeconds(0.01f);
        Save(18);
        StartCoroutine(Checkpoint18());
    }

    private IEnumerator DecisionLEFT()
    {
        SetScore(184827);
        Game.Save("choice04_kill", 1);
        yield return new WaitForSeconds(0.01f);
        Save(19);
        StartCoroutine(Checkpoint19());
    }

    private IEnumerator Checkpoint18()
    {
        ChangeToMovie(_choiceRIGHT);
        yield return new WaitForSeconds(1.25f);
        _power = true;
        yield return new WaitWhile(() => AudioIsDone());
        // Both branch clips end in the same level load.
        Game.LoadLevelIfNotCollectorMode(8);
    }

    private IEnumerator Checkpoint19()
    {
        ChangeToMovie(_choiceLEFT);
        yield return new WaitForSeconds(1.25f);
        _power = true;
        yield return new WaitWhile(() => AudioIsDone());
        Game.LoadLevelIfNotCollectorMode(8);
    }
}
