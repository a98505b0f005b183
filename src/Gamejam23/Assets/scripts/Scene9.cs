/*
 * Runs one interactive video scene as a chain of coroutines. Start records checkpoint 30 and plays
 * the tape start-up effects, then starts Checkpoint30. Checkpoint30 plays the main clip and offers
 * a two-way choice. The left branch plays a clip that ends on a game-over prompt. The right branch
 * plays another clip, then either offers a second choice about supplies or loads level 13.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class Scene9 : VHS_system
{
    public VideoClip _primaryMovieData;
    public VideoClip _choiceLEFT;
    public VideoClip _choiceRIGHT;
    public Sprite[] _choiceImg;
    public Sprite[] _choiceImg_supply;

    private IEnumerator Start()
    {
        Save(30);
        // The tape-insert intro runs only while the _tapeInserted preference is 0; setting it to 1
        // makes later loads of this scene, such as after Rewind, skip it.
        if (PlayerPrefs.GetInt("_tapeInserted") == 0)
        {
            PlayerPrefs.SetInt("_tapeInserted", 1);
            // Intro
            yield return new WaitForSeconds(0.25F);
            _blueScreen.enabled = true;
            yield return new WaitForSeconds(0.25F);
            AudioManager.SFX.PlayOneShot(AudioManager.SFX_TapeInsert);
        }
        yield return new WaitForSeconds(0.75F);
        VHSLineStart();
        // The blue screen and line effect stay up for a random 1–3 seconds.
        yield return new WaitForSeconds(Random.Range(1F, 3F));
        _blueScreen.enabled = false;

        AudioManager.SFX.PlayOneShot(AudioManager.SFX_Startup);
        VHSLineCancel();
        yield return new WaitForSeconds(0.25F);
        StartCoroutine("Checkpoint30");
    }

    private IEnumerator Checkpoint30()
    {
        string[] decisionL = new string[] { "He doesn't seem to be going off his patrol pathway; Maybe I should just wait until he moves?", "Wygląda na to, że jest na patrolu. Może powinienem poczekać aż się ruszy?" };
        string[] decisionR = new string[] { "I don't have much time for waiting. I guess I could go for a risk to find a different way in?", "Nie mam czasu na czekanie. Czy jest jakieś inne wejście?" };
        ChangeToMovie(_primaryMovieData);
        yield return new WaitForSeconds(0.25F);
        _power = true;
        // Controls are enabled with _power, and the wait ends 2 seconds before the clip ends, so
        // the last 2 seconds play with controls off.
        yield return new WaitWhile(() => THEATRE.time < THEATRE.clip.length - 2);

        _power = false;
        // Clearing currentMOVIE makes Update ignore transport input; Play then only restores the
        // PLAY state without resuming the theatre.
        currentMOVIE = null;
        if (_gui.VHS_state != GUIsystem.VHS.PLAY)
        {
            Play();
        }
        // AudioIsDone is true while the theatre plays or is paused, so this waits until the clip
        // has actually stopped.
        yield return new WaitWhile(() => AudioIsDone());

        // currentLanguage picks entry 0 or 1 of each text pair; the two coroutines follow the same
        // left/right order as the images and texts.
        _decisionManager.Choice(_choiceImg, new string[] { decisionL[currentLanguage], decisionR[currentLanguage] },
            new IEnumerator[] { ChoiceLose(), Correct() });
    }

    private IEnumerator ChoiceLose()
    {
        ChangeToMovie(_choiceLEFT);
        Game.Save("killed", Game.GetSave("killed") + 1);
        AchievementManager.AchievementUnlock(AchievementManager.Achievement.SURVIVAL_INSTINCTS, false);
        yield return new WaitForSeconds(1.25F);
        // _power stays on after this branch, so the rewind input in Update remains available on
        // the game-over screen.
        _power = true;
        yield return new WaitWhile(() => AudioIsDone());

        currentMOVIE = null;
        if (_gui.VHS_state != GUIsystem.VHS.PLAY)
        {
            Play();
        }
        Effect(EffectType.VERY_STRONG);
        string[] gameoverText = new string[] { "Rewind and try again.", "Cofnij taśmę i spróbuj ponownie." };
        _gui.Display((gameoverText[currentLanguage]), _gui.defaultSprite(1));
    }

    private IEnumerator Correct()
    {
        ChangeToMovie(_choiceRIGHT);
        yield return new WaitForSeconds(1.25F);
        _power = true;
        yield return new WaitWhile(() => AudioIsDone());

        _power = false;
        currentMOVIE = null;
        THEATRE.enabled = false;
        if (_gui.VHS_state != GUIsystem.VHS.PLAY)
        {
            Play();
        }
        
        // The supplies choice appears only when the choice05_shovel save is 1 and choice07_supply
        // is not 1; otherwise the scene goes straight to level 13.
        if (Game.GetSave("choice05_shovel") == 1 && Game.GetSave("choice07_supply") != 1)
        {
            string[] text = new string[] { "I still have time to go for supplies.", "Nadal mam czas na znalezienie innych zapasów." };
            string[] decisionL = new string[] { "Since the shovel bought me some time, I can use it to find the remaining supplies.", "Łopata kupiła mi trochę czasu. Mogę znaleźć resztę zapasów." };
            string[] decisionR = new string[] { "But maybe I should just get it over with it and abandon the supplies.", "Z drugiej strony, czy naprawdę potrzebuję wszystkich?" };
            _gui.Display(text[currentLanguage], null);
            yield return new WaitForSeconds(4.75F);
            _decisionManager.Choice(_choiceImg_supply, new string[] { decisionL[currentLanguage], decisionR[currentLanguage] },
                new IEnumerator[] { AddSave(12), Teleport(13) });
        }
        else
        {
            StartCoroutine(Teleport(13));
        }
    }

    /// <summary>
    /// Sets the extraSupplies flag before starting the level load, so the flag is written before
    /// the next level starts.
    /// </summary>
    private IEnumerator AddSave(int scene)
    {
        Game.Save("extraSupplies", 1);
        StartCoroutine(Teleport(scene));
        yield return new WaitForSeconds(1.25F);
    }

    private IEnumerator Teleport(int scene)
    {
        Game.LoadLevelIfNotCollectorMode(scene);
        yield return new WaitForSeconds(1.25F);
    }
}
