/*
 * Runs the segment for checkpoints 27 to 29, which splits on the choice05_shovel flag.
 * Checkpoint27 plays the main clip. It then saves and starts Checkpoint28 when the flag is
 * anything but 1, or Checkpoint29 when it is 1. Checkpoint28 clears the video and hands control to
 * the InteractiveScene found in Start. Checkpoint29 plays two clips with timed subtitles and ends
 * in a choice that loads level 11 or 12.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Video;

public class Scene8 : VHS_system
{
    public VideoClip _primaryMovieAudio;
    public VideoClip _endingMovie;
    public VideoClip _gearupMovie;
    private InteractiveScene _sceneTest;
    public Sprite[] _choiceImg;

    private IEnumerator Start()
    {
        // Looked up before any yield so Checkpoint28 can use it. Checkpoint28 needs an active
        // InteractiveScene, because FindObjectOfType returns null when there is none.
        _sceneTest = FindObjectOfType<InteractiveScene>();
        // On a fresh entry, checkpoint 27 is saved before the insert effects, and the blue screen
        // is cleared only in this branch.
        if (Game.GetCheckpoint() < 27)
        {
            Save(27);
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

            yield return new WaitForSeconds(Random.Range(1.00f, 3.00f));
            _blueScreen.enabled = false;
            AudioManager.SFX.PlayOneShot(AudioManager.SFX_Startup);
        }
        else
        {
            yield return new WaitForSeconds(0.05f);
            AudioManager.SFX.PlayOneShot(AudioManager.SFX_Startup);

            VHSLineStart();

            yield return new WaitForSeconds(0.50f);
        }

        VHSLineCancel();

        yield return new WaitForSeconds(0.25f);

        StartCoroutine("Checkpoint" + Game.GetCheckpoint());
    }

    private IEnumerator Checkpoint27()
    {
        ChangeToMovie(_primaryMovieAudio);
        yield return new WaitForSeconds(0.25f);
        _power = true;
        // Releases playback within one second of the clip's end.
        yield return new WaitWhile(() => THEATRE.time < THEATRE.clip.length - 1);
        _power = false;
        currentMOVIE = null;
        if (_gui.VHS_state != GUIsystem.VHS.PLAY) Play();

        yield return new WaitWhile(() => AudioIsDone());

        // Any value other than 1 takes the hidden-bodies path. The checkpoint is saved before each
        // branch starts, so Start can resume at either one.
        if (Game.GetSave("choice05_shovel") != 1)
        {
            Save(28);
            StartCoroutine(Checkpoint28());
        }
        else
        {
            Save(29);
            StartCoroutine(Checkpoint29());
        }
    }

    private IEnumerator Checkpoint28()
    {
        CursorTest.HideCursor();

        // Both the current movie and the player's clip are cleared, leaving no video running
        // during the interactive part.
        currentMOVIE = null;
        THEATRE.clip = null;

        string[] text1 = { "I cannot leave the bodies out in the open. I need to hide them somewhere.", "Nie mogę zostawić ciał na widoku. Muszę je gdzieś schować." };
        _gui.Display(text1[currentLanguage], null, 5);

        yield return new WaitForSeconds(2.75f);
        // After the text has shown for 2.75 s, the first scene entry is initialised with the whole
        // _scene array. Mouse interaction is switched on after that. This coroutine does not
        // continue the story past this point.
        _sceneTest._scene[0].Init(_sceneTest._scene,true);
        _sceneTest.PlayTransitionStuff(0, 0);
        _sceneTest.GetComponent<Interactable_Mouse>().enabled = true;
        _sceneTest._interactable = true;
    }

    private IEnumerator Checkpoint29()
    {
        // Repeats the save from Checkpoint27, so 29 is stored however this coroutine is entered.
        Save(29);

        string[] text00 = { "Dimitri: No food. No ammunition. No fucking water.", "Dimitri: Żadnego jedzenia. Brak amunicji. Nie ma pierdolonej wody." };
        string[] text01 = { "Dimitri: It's time to find something.", "Dimitri: Czas coś znaleźć." };

        ChangeToMovie(_endingMovie);
        yield return new WaitForSeconds(0.25f);

        AchievementManager.AchievementUnlock(AchievementManager.Achievement.CHEAP_MOTEL, true);

        _power = true;
        // Subtitles are timed from playback start: the first at 7 s and the second 9 s later, at
        // 16 s.
        yield return new WaitForSeconds(7f);
        _gui.Display(text00[currentLanguage], null, 7);
        yield return new WaitForSeconds(9f);
        _gui.Display(text01[currentLanguage], null, 3);

        yield return new WaitWhile(() => AudioIsDone());
        yield return new WaitForSeconds(0.25f);

        ChangeToMovie(_gearupMovie);
        // _power is still true from above. The wait ends within two seconds of the gear-up clip's
        // end, at 58 s for a 60 s clip.
        yield return new WaitWhile(() => THEATRE.time < THEATRE.clip.length - 2);
        _power = false;
        currentMOVIE = null;
        if (_gui.VHS_state != GUIsystem.VHS.PLAY) Play();

        yield return new WaitWhile(() => AudioIsDone());

        string[] decisionL = { "I should go searching for ammunition and bandages first in case I need to defend myself.", "Moim priorytetem powinna być amunicja i bandaże, gdybym musiał się okopać." };
        string[] decisionR = { "Searching for food and water would make me stay alive longer on my own.", "Z drugiej strony dzięki jedzeniu i wodzie przeżyłbym trochę dłużej." };

        // When choice05_shovel reads 0, both prompts are swapped for the wasted-time versions. The
        // images and outcomes stay the same.
        if (Game.GetSave("choice05_shovel") == 0)
        {
            decisionL = new string[] { "I have wasted too much time, I should abandon the supplies and get the battle equipment.", "Zmarnowałem za dużo czasu. Powinienem porzucić jedzenie, aby zdobyć wyposażenie." };
            decisionR = new string[] { "I have wasted too much time, I have better chance surviving than fighting.", "Nie mam zbyt wiele czasu. Mam większe szanse na przetrwanie mając jedzenie." };
        }

        // Left runs GoForAmmo and right runs GoForFood, matching the order of the texts and
        // images.
        _decisionManager.Choice(_choiceImg, new string[] { decisionL[currentLanguage], decisionR[currentLanguage] }, new IEnumerator[] { GoForAmmo(), GoForFood() });
    }

    private IEnumerator GoForAmmo()
    {
        SetScore(184862);
        Game.Save("choice07_ammo", 1);
        // The flag is saved before the load. Ammo leads to level 11 and food to level 12.
        Game.LoadLevelIfNotCollectorMode(11);
        yield return new WaitForSeconds(0.25f);
    }

    private IEnumerator GoForFood()
    {
        SetScore(184863);
        Game.Save("choice07_supply", 1);
        Game.LoadLevelIfNotCollectorMode(12);
        yield return new WaitForSeconds(0.25f);
    }
}
