/*
 * Runs the first tape level as a chain of coroutines keyed by checkpoint number. Start plays the
 * tape startup sequence and then launches the coroutine named "Checkpoint" plus the stored
 * checkpoint, so play resumes at one of Checkpoint0 to Checkpoint4. Each checkpoint swaps the clip
 * and waits on playback time or AudioIsDone. It then either moves on directly or passes win and
 * lose coroutines to the QTE or decision manager, which picks the one to run. On-screen text comes
 * from two-element arrays indexed by currentLanguage: English at 0, Polish at 1.
 */
using com.spacepuppy;
using System.Collections;
using UnityEngine;
using UnityEngine.Video;

public class Scene1 : VHS_system
{
    public VideoClip _primaryMovieAudio, _secondaryMovieAudio;
    public VideoClip _thirdMovieAudio, _thirdMovieAudio_Lose;
    public VideoClip _choiceLEFT, _choiceRIGHT;
    public VideoClip _fourthMovieData;
    /// <summary>
    /// Each text array holds the English line at index 0 and the Polish line at index 1, and is
    /// read with currentLanguage.
    /// </summary>
    private string[] _tutorialWarning = new string[2] {
        "<color=red>TUTORIAL:</color>   It's not going to be that easy.\nPay attention and you might survive.",
        "<color=red>SAMOUCZEK:</color> Nie myśl, że będzie tak łatwo.\nSkup się, a może uda Ci się przeżyć."
    };
    private string[] _tutorialRewind = new string[2] {
        "<color=red>TUTORIAL:</color>   In case of a failure, rewind the tape\nusing <color=green>LEFT SHIFT</color> and try again.",
        "<color=red>SAMOUCZEK:</color> W razie porażki, przewiń taśmę używając\n<color=green>LEWEGO SHIFTA</color> i spróbuj ponownie."
    };
    private string[] _rewindPrompt = new string[2] {
        "Push the <color=red>LEFT SHIFT</color> to rewind!", "Wciśnij <color=red>LEWY SHIFT</color>, aby cofnąć nagranie!"
    };
    private string[] _tutorialFastForward = new string[2] {
        "<color=red>TUTORIAL:</color>   You can fast forward the tape\nto the point you died. It stops near a QTE.",
        "<color=red>SAMOUCZEK:</color> Możesz przewinąć tasmę do punktu w którym\nzginąłeś. FASTFORWARD zatrzymuje się przy QTE."
    };
    private string[] _gameoverText = new string[2] { "Rewind and try again.", "Cofnij taśmę i spróbuj ponownie." };
    public Sprite[] _choiceImg;
    /// <summary>
    /// Skip-prompt icons chosen by control mode: 0 for keyboard, 1 for XBOX, 2 for PS.
    /// </summary>
    public Sprite[] _enter = new Sprite[3];
    private string[] decisionL = new string[2] {
        "I should escape while I can, but both of the guards will come after me.\n" +
        "<color=red>(This is a tutorial, this first choice won't affect the story)</color>",
        "Muszę uciekać póki mam szansę, ale dwójka strażników ruszy za mną w pościg.\n" +
        "<color=red>(To jest samouczek, pierwsza decyzja nie wpłynie na rozwój fabuły)</color>"
    };
    private string[] decisionR = new string[2] {
        "I'm not a fan of this decision, but getting rid of the guard means one less problem?\n" +
        "<color=red>(This is a tutorial, this first choice won't affect the story)</color>",
        "Nie jestem fanem tej decyzji, ale może pozbycie się tego strażnika to problem mniej?\n" +
        "<color=red>(To jest samouczek, pierwsza decyzja nie wpłynie na rozwój fabuły)</color>"
    };

    private IEnumerator Checkpoint0()
    {
        ChangeToMovie(_primaryMovieAudio);
        yield return new WaitForSeconds(0.25f);
        // The skip hint appears only after the game has been beaten, which matches Update, where
        // skipping works only under the same condition.
        if (Game.GetSave("game_beaten") != 0)
        {
            Sprite image = _enter[0];
            string[] text = new string[2] {
            "Skip the intro/tutorial with <color=green>ENTER</color>", "Pomiń intro/samouczek klawiszem <color=green>ENTER</color>"
        };
            // The two checks are independent, so a mode that is neither XBOX nor PS keeps the
            // keyboard sprite and ENTER text.
            if (ControlManager.main.controlMode == ControlManager.ControlMode.XBOX)
            {
                image = _enter[1];
                text = new string[2] {
            "Skip the intro/tutorial by pressing <color=red>[BACK]</color>", "Pomiń intro/samouczek wciskając <color=red>[BACK]</color>"
        };
            }
            if (ControlManager.main.controlMode == ControlManager.ControlMode.PS)
            {
                image = _enter[2];
                text = new string[2] {
            "Skip the intro/tutorial by pressing <color=green>[SELECT]</color>",
                "Pomiń intro/samouczek wciskając <color=green>[SELECT]</color>"
        };
            }
            _gui.Display(text[currentLanguage], image, 5);
        }
        _power = true;
        // Each clip change waits while AudioIsDone() returns true before the next step runs.
        yield return new WaitWhile(() => AudioIsDone());
        Debug.Log("Done with :     primary movie");
        ChangeToMovie(_secondaryMovieAudio);
        yield return new WaitWhile(() => AudioIsDone());
        // Stores checkpoint 1 before the tutorial messages, so a later Start resumes at
        // Checkpoint1 and skips both intro clips.
        Save(1);
        currentMOVIE = null;
        THEATRE.enabled = false;
        if (_gui.VHS_state != GUIsystem.VHS.PLAY) { Play(); }
        // The rewind tutorial runs only while this slot has no "_ach21" key, so it is shown the
        // first time a slot reaches this point.
        if (!PlayerPrefs.HasKey("slot" + Game.currentSlot + "_ach21"))
        {
            AchievementManager.AchievementUnlock(AchievementManager.Achievement.WELCOME_TO_YUGOSLAVIA, true);
            yield return new WaitForSeconds(5.25f);
            _gui.Display(_tutorialRewind[currentLanguage], null, 8);
            // Each wait is 0.25 s longer than the value passed with the previous message, so the
            // next message follows the one before it.
            yield return new WaitForSeconds(8.25f);
            _gui.Display(_rewindPrompt[currentLanguage], _gui.defaultSprite(1), 10);
            yield return new WaitForSeconds(0.25f);
        }
        Debug.Log("Done with :     secondary movie");
        _gui.Display(_tutorialWarning[currentLanguage], null, 8);
        yield return new WaitForSeconds(8.25f);
    }
    private IEnumerator Checkpoint1()
    {
        ChangeToMovie(_thirdMovieAudio);
        yield return new WaitForSeconds(0.25f);
        _power = true;
        // THEATRE.time is measured in seconds of the current clip, so these thresholds mark
        // moments in _thirdMovieAudio.
        yield return new WaitUntil(() => THEATRE.time > 11f);
        // The Polish fast-forward hint is shown as two 5-value messages at 11 s and 23 s. Every
        // other language gets one 8-value message at 11 s.
        if (currentLanguage == 1)
        {
            _gui.Display("<color=red>SAMOUCZEK:</color> Możesz przewinąć tasmę\ndo punktu w którym zginąłeś [...]",
                _gui.defaultSprite(2), 5);
            yield return new WaitUntil(() => THEATRE.time > 23f);
            _gui.Display("<color=red>SAMOUCZEK:</color> [...] FASTFORWARD zatrzymuje się\nprzy QTE.",
                _gui.defaultSprite(2), 5);
        }
        else { _gui.Display(_tutorialFastForward[currentLanguage], _gui.defaultSprite(2), 8); }
        yield return new WaitUntil(() => THEATRE.time > 39f);

        _power = false;
        if (_gui.VHS_state != GUIsystem.VHS.PLAY) { Play(); }

        // The QTE starts at 40.5 s, 1.5 s after _power is cleared at 39 s. Calling
        // Checkpoint1_win() and Checkpoint1_lose() here only creates the iterators, and neither
        // body runs until the QTE starts one.
        yield return new WaitUntil(() => THEATRE.time > 40.5f);
        _qte.QTE_Event(QTE.QTE_Type.UP, 3f, Checkpoint1_win(), Checkpoint1_lose());
    }
    /// <summary>
    /// Failure branch: it plays the lose clip, shows the game-over text once after about 4 s, and
    /// shows it again with a duration after playback ends.
    /// </summary>
    private IEnumerator Checkpoint1_lose()
    {
        ChangeToMovie(_thirdMovieAudio_Lose);
        AchievementManager.AchievementUnlock(AchievementManager.Achievement.NOT_THE_SHARPEST_KNIFE_IN_THE_DRAWER, false);
        // Adds one to the "killed" counter on every failed attempt.
        Game.Save("killed", Game.GetSave("killed") + 1);

        yield return new WaitForSeconds(1.25f);
        _power = true;
        yield return new WaitForSeconds(2.75f);
        _gui.Display(_gameoverText[currentLanguage], _gui.defaultSprite(1));
        yield return new WaitWhile(() => AudioIsDone());
        currentMOVIE = null;
        THEATRE.enabled = false;
        if (_gui.VHS_state != GUIsystem.VHS.PLAY) { Play(); }

        Effect(EffectType.MEDIUM);
        _gui.Display(_gameoverText[currentLanguage], _gui.defaultSprite(1), 15);
    }

    private IEnumerator Checkpoint1_win()
    {
        yield return new WaitForSeconds(1.25f);
        _power = true;
        yield return new WaitWhile(() => AudioIsDone());
        _power = false;
        currentMOVIE = null;
        if (_gui.VHS_state != GUIsystem.VHS.PLAY) { Play(); }

        Debug.Log("done lol");
        // Passes DecisionLEFT() and DecisionRIGHT() in the same order as their texts. Only the
        // coroutine for the chosen option runs, which saves its flag and starts Checkpoint2 or
        // Checkpoint3.
        _decisionManager.Choice(_choiceImg, new string[2] { decisionL[currentLanguage], decisionR[currentLanguage] },
            new IEnumerator[2] { DecisionLEFT(), DecisionRIGHT() });
    }
    /// <summary>
    /// Left branch. It stores checkpoint 2 first, so rewinding after a failed QTE restarts this
    /// branch and not the choice.
    /// </summary>
    private IEnumerator Checkpoint2()
    {
        Save(2);
        ChangeToMovie(_choiceLEFT);
        yield return new WaitForSeconds(1.25f);
        _power = true;
        yield return new WaitUntil(() => THEATRE.time > 14f);

        _power = false;
        if (_gui.VHS_state != GUIsystem.VHS.PLAY) { Play(); }

        yield return new WaitUntil(() => THEATRE.time > 18f);
        // Both branches share the same outcomes: success runs Checkpoint3_win and failure runs
        // Checkpoint4, and each ends by loading level 4.
        _qte.QTE_Event(QTE.QTE_Type.RIGHT, 1f, Checkpoint3_win(), Checkpoint4());
    }
    /// <summary>
    /// Right branch, stored as checkpoint 3. It follows the same steps as Checkpoint2 with later
    /// timings of 27 s and 31 s.
    /// </summary>
    private IEnumerator Checkpoint3()
    {
        Save(3);
        ChangeToMovie(_choiceRIGHT);
        yield return new WaitForSeconds(1.25f);
        _power = true;
        yield return new WaitUntil(() => THEATRE.time > 27f);

        _power = false;
        if (_gui.VHS_state != GUIsystem.VHS.PLAY) { Play(); }

        yield return new WaitUntil(() => THEATRE.time > 31f);
        _qte.QTE_Event(QTE.QTE_Type.RIGHT, 1f, Checkpoint3_win(), Checkpoint4());
    }
    /// <summary>
    /// Success ending shared by both branches. It saves no checkpoint before it loads level 4.
    /// </summary>
    private IEnumerator Checkpoint3_win()
    {
        yield return new WaitForSeconds(1.25f);
        _power = true;
        yield return new WaitWhile(() => AudioIsDone());
        currentMOVIE = null;
        Game.LoadLevelIfNotCollectorMode(4);
    }
    /// <summary>
    /// Failure ending shared by both branches. It also ends by loading level 4, after storing
    /// checkpoint 4.
    /// </summary>
    private IEnumerator Checkpoint4()
    {
        Save(4);
        ChangeToMovie(_fourthMovieData);
        yield return new WaitForSeconds(1.25f);
        _power = true;
        yield return new WaitWhile(() => AudioIsDone());
        currentMOVIE = null;
        Game.LoadLevelIfNotCollectorMode(4);
    }

    /// <summary>
    /// Records the escape choice in the save. The 0.01 s wait delays Checkpoint2 by a frame.
    /// </summary>
    IEnumerator DecisionLEFT()
    {
        Game.Save("choice01_escape", 1);
        yield return new WaitForSeconds(0.01f);
        StartCoroutine(Checkpoint2());
    }
    IEnumerator DecisionRIGHT()
    {
        Game.Save("choice01_attack", 1);
        yield return new WaitForSeconds(0.01f);
        StartCoroutine(Checkpoint3());
    }

    /// <summary>
    /// Startup sequence. A missing checkpoint, or one above 4, gets the full tape-insert intro. A
    /// valid checkpoint gets a short restart.
    /// </summary>
    IEnumerator Start()
    {
        if (Game.GetCheckpoint() > 4 || !Game.HasCheckpoint())
        {
            // Runs before the name lookup at the end, so the coroutine started is built from
            // whatever GetCheckpoint returns after this save.
            Save(0);
            // PlayerPrefs.GetInt returns 0 for a missing key, so the insert sound plays only until
            // "_tapeInserted" has been set once.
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
            // The blue screen stays up for a random 1 to 3 seconds before startup.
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
        // The coroutine is found by its string name, so checkpoint 2 starts Checkpoint2. Renaming
        // any CheckpointN method breaks this lookup.
        StartCoroutine("Checkpoint" + Game.GetCheckpoint());
    }

    /// <summary>
    /// Runs base.Update first, then checks for the skip input each frame.
    /// </summary>
    protected void Update()
    {
        base.Update();
        // Skipping is ignored while Time.timeScale is below 1.
        if (Time.timeScale >= 1f)
        {
            if (Input.GetKeyDown(KeyCode.Return) || InputOperator.Input.select.WasPressed)
            {
                // ENTER or select jumps straight to level 4, but only once "game_beaten" is
                // nonzero.
                if (Game.GetSave("game_beaten") != 0)
                {
                    Game.LoadLevelIfNotCollectorMode(4);
                }
            }
        }
    }

}
