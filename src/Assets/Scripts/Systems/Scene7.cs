/*
 * Runs a tape segment with a two-way choice followed by timed quick-time prompts. Start dispatches
 * to CheckpointN for the stored checkpoint. Checkpoint23 asks whether to sneak (24) or attack
 * (25). Each branch plays one clip and chains QTE_Event calls, each given a coroutine for success
 * and one for failure. Each success waits for a later playback time before the next prompt.
 * Failures play a fail clip and a game-over prompt, except the first sneak prompt. Finishing
 * either branch loads level 10, or first runs Checkpoint26 when the shovel flag is 1.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class Scene7 : VHS_system
{
    public AudioClip _achievement;
    public Button _achievementButton;
    public Vector2 _allowedTimestamp;
    public Sprite[] _choiceImg;
    public VideoClip _choiceLEFT;
    public VideoClip _choiceRIGHT;
    public VideoClip _fail0;
    public VideoClip _fail1;
    public VideoClip _fail2;
    public VideoClip _primaryMovieData;
    public VideoClip _secondaryMovieData;

    private IEnumerator Start()
    {
        // Wired before any yield, so the listener exists before the sneak clip can be paused.
        _achievementButton.onClick.AddListener(GetAchievement);
        // On a fresh entry, checkpoint 23 is saved before the insert effects. _blueScreen is
        // switched off only here, since only this branch turns it on.
        if (Game.GetCheckpoint() < 23)
        {
            Save(23);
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

        // A stored 24 or 25 resumes directly at the start of that branch's clip and prompts.
        StartCoroutine("Checkpoint" + Game.GetCheckpoint());
    }

    private IEnumerator Checkpoint23()
    {
        string[] decisionL = { "Sneaking around and taking them by surprise might be slow, but maybe it is less of a risk?", "Zajście ich od flanki może być wolniejsze, ale teoretycznie bezpieczniejsze?" };
        string[] decisionR = { "Attacking them head on is dangerous, but this is what they deserve.", "Atakowanie ich od frontu jest niebezpieczne, ale oni na to zasługują." };

        ChangeToMovie(_primaryMovieData);
        yield return new WaitForSeconds(0.25f);
        _power = true;
        // Releases playback within one second of the clip's end.
        yield return new WaitWhile(() => THEATRE.time < THEATRE.clip.length - 1);
        _power = false;
        currentMOVIE = null;
        if (_gui.VHS_state != GUIsystem.VHS.PLAY) Play();

        yield return new WaitWhile(() => AudioIsDone());

        // Left is the sneak option and right the attack option. These decisions set no score,
        // unlike those in the earlier segments.
        _decisionManager.Choice(_choiceImg, new string[] { decisionL[currentLanguage], decisionR[currentLanguage] }, new IEnumerator[] { DecisionLEFT(), DecisionRIGHT() });
    }

    private IEnumerator Checkpoint24()
    {
        ChangeToMovie(_choiceLEFT);
        yield return new WaitForSeconds(1.25f);
        _power = true;
        // Playback is released at 131 s with currentMOVIE cleared. The first sneak prompt appears
        // once time passes 134 s.
        yield return new WaitUntil(() => THEATRE.time > 131);
        _power = false;
        currentMOVIE = null;
        if (_gui.VHS_state != GUIsystem.VHS.PLAY) Play();

        yield return new WaitUntil(() => THEATRE.time > 134);
        // Failure here goes to QTESneak_lose, which only shows an effect and continues the chain,
        // so this prompt is not fatal.
        _qte.QTE_Event(QTE.QTE_Type.RIGHT, 2, QTESneak_win(), QTESneak_lose());
    }

    private IEnumerator Checkpoint25()
    {
        ChangeToMovie(_choiceRIGHT);
        yield return new WaitForSeconds(0.5f);
        _power = true;
        // The attack branch has five prompts: DOWN past 5 s, UP at 8.5 s, UP at 13 s, DOWN at 16.5
        // s and RIGHT at 18.75 s. Failing the first two plays _fail1; failing the last three plays
        // _fail2.
        yield return new WaitUntil(() => THEATRE.time > 3);
        _power = false;
        currentMOVIE = null;
        if (_gui.VHS_state != GUIsystem.VHS.PLAY) Play();

        yield return new WaitUntil(() => THEATRE.time > 5);
        _qte.QTE_Event(QTE.QTE_Type.DOWN, 2, QTEAttack_win1(), QTEAttack_lose1());
    }

    private IEnumerator Checkpoint26()
    {
        string[] text00 = { "Dimitri: Good night, boys.", "Dimitri: Dobranoc, chłopcy." };
        // Saved inside rather than by the callers, since QTESneak_win3 and QTEAttack_win5 start
        // this coroutine directly. A stored 26 also re-enters it from Start.
        Save(26);
        ChangeToMovie(_secondaryMovieData);
        yield return new WaitForSeconds(0.25f);
        _power = true;

        AchievementManager.AchievementUnlock(AchievementManager.Achievement.GRAVE_SILENCE, true);

        // The subtitle appears 12 s after playback is released.
        yield return new WaitForSeconds(12);
        _gui.Display(text00[currentLanguage], null, 2);
        yield return new WaitWhile(() => AudioIsDone());
        Game.LoadLevelIfNotCollectorMode(10);
    }

    private IEnumerator DecisionLEFT()
    {
        // The choice flag and the checkpoint are saved before the branch coroutine starts.
        Game.Save("choice06_sneak", 1);
        yield return new WaitForSeconds(0.01f);
        Save(24);
        StartCoroutine(Checkpoint24());
    }

    private IEnumerator DecisionRIGHT()
    {
        Game.Save("choice06_attack", 1);
        yield return new WaitForSeconds(0.01f);
        Save(25);
        StartCoroutine(Checkpoint25());
    }

    public void GetAchievement()
    {
        AudioManager.SFX.PlayOneShot(AudioManager.SFX_Item);
        AchievementManager.AchievementUnlock(AchievementManager.Achievement.INVASION, true);
        _achievementButton.gameObject.SetActive(false);
    }

    protected override void OnPause_event(bool toggle)
    {
        // The button is enabled and the cursor shown only while toggle is true, currentMOVIE is
        // _choiceLEFT and the time is strictly between 14 and 18 s. Every other call disables the
        // button and hides the cursor.
        _achievementButton.interactable = false;
        if (toggle && currentMOVIE == _choiceLEFT && THEATRE.time > 14 && THEATRE.time < 18)
        {
            CursorTest.ShowCursor();
            _achievementButton.interactable = true;
        }
        else
        {
            CursorTest.HideCursor();
        }
    }

    private IEnumerator QTEAttack_lose1()
    {
        string[] gameoverText = { "Rewind and try again.", "Cofnij taśmę i spróbuj ponownie." };

        ChangeToMovie(_fail1);
        // Each fatal path adds one to the killed counter as its fail clip starts.
        Game.Save("killed", Game.GetSave("killed") + 1);

        yield return new WaitForSeconds(0.25f);
        _power = true;
        yield return new WaitWhile(() => AudioIsDone());

        currentMOVIE = null;
        if (_gui.VHS_state != GUIsystem.VHS.PLAY) Play();

        // The strong effect is left on under the game-over prompt, and nothing here clears it.
        Effect(EffectType.VERY_STRONG);
        _gui.Display(gameoverText[currentLanguage], _gui.defaultSprite(1));
    }

    private IEnumerator QTEAttack_lose2()
    {
        string[] gameoverText = { "Rewind and try again.", "Cofnij taśmę i spróbuj ponownie." };

        ChangeToMovie(_fail2);
        Game.Save("killed", Game.GetSave("killed") + 1);

        // Unlike QTEAttack_lose1, this path flashes a very strong effect for 0.25 s before
        // releasing the fail clip, then clears the effect.
        Effect(EffectType.VERY_STRONG);
        yield return new WaitForSeconds(0.25f);
        Effect(EffectType.NONE);
        _power = true;
        yield return new WaitWhile(() => AudioIsDone());

        currentMOVIE = null;
        if (_gui.VHS_state != GUIsystem.VHS.PLAY) Play();

        Effect(EffectType.VERY_STRONG);
        _gui.Display(gameoverText[currentLanguage], _gui.defaultSprite(1));
    }

    private IEnumerator QTEAttack_win1()
    {
        // Each success waits for the video to pass the next cue time, so the prompt lines up with
        // the clip even when the previous prompt was answered early.
        yield return new WaitUntil(() => THEATRE.time > 8.50);
        _qte.QTE_Event(QTE.QTE_Type.UP, 1, QTEAttack_win2(), QTEAttack_lose1());
    }

    private IEnumerator QTEAttack_win2()
    {
        yield return new WaitUntil(() => THEATRE.time > 13);
        _qte.QTE_Event(QTE.QTE_Type.UP, 1, QTEAttack_win3(), QTEAttack_lose2());
    }

    private IEnumerator QTEAttack_win3()
    {
        yield return new WaitUntil(() => THEATRE.time > 16.50);
        _qte.QTE_Event(QTE.QTE_Type.DOWN, 1, QTEAttack_win4(), QTEAttack_lose2());
    }

    private IEnumerator QTEAttack_win4()
    {
        yield return new WaitUntil(() => THEATRE.time > 18.75);
        _qte.QTE_Event(QTE.QTE_Type.RIGHT, 1.25f, QTEAttack_win5(), QTEAttack_lose2());
    }

    private IEnumerator QTEAttack_win5()
    {
        yield return new WaitForSeconds(0.25f);

        _power = true;
        // Restoring currentMOVIE from THEATRE.clip undoes the null set in Checkpoint25 while the
        // rest of the clip plays.
        currentMOVIE = THEATRE.clip;
        yield return new WaitWhile(() => AudioIsDone());

        // Any value other than 1 for choice05_shovel, which is set by the shovel choice in the
        // previous segment, skips Checkpoint26 and loads level 10.
        if (Game.GetSave("choice05_shovel") != 1)
        {
            Game.LoadLevelIfNotCollectorMode(10);
        }
        else
        {
            StartCoroutine(Checkpoint26());
        }
    }

    private IEnumerator QTESneak_lose()
    {
        // A missed first sneak prompt costs only a short effect. The chain then resumes at
        // QTESneak_win, as if the prompt had been passed.
        Effect(EffectType.SMALL);
        yield return new WaitForSeconds(1.25f);
        Effect(EffectType.NONE);
        StartCoroutine(QTESneak_win());
    }

    private IEnumerator QTESneak_lose2()
    {
        string[] gameoverText = { "Rewind and try again.", "Cofnij taśmę i spróbuj ponownie." };
        ChangeToMovie(_fail0);
        Game.Save("killed", Game.GetSave("killed") + 1);

        yield return new WaitForSeconds(0.25f);
        _power = true;
        yield return new WaitWhile(() => AudioIsDone());

        currentMOVIE = null;
        if (_gui.VHS_state != GUIsystem.VHS.PLAY) Play();

        Effect(EffectType.VERY_STRONG);
        _gui.Display(gameoverText[currentLanguage], _gui.defaultSprite(1));
    }

    private IEnumerator QTESneak_win()
    {
        // Reached after both passing and failing the first prompt. It waits past 149 s and gives
        // the first of two LEFT prompts, and failing either one is fatal.
        yield return new WaitUntil(() => THEATRE.time > 149);
        _qte.QTE_Event(QTE.QTE_Type.LEFT, 2, QTESneak_win2(), QTESneak_lose2());
    }

    private IEnumerator QTESneak_win2()
    {
        yield return new WaitUntil(() => THEATRE.time > 154);
        _qte.QTE_Event(QTE.QTE_Type.LEFT, 2, QTESneak_win3(), QTESneak_lose2());
    }

    private IEnumerator QTESneak_win3()
    {
        // Playback is released with no delay here, unlike the 0.25 s wait in QTEAttack_win5.
        _power = true;
        currentMOVIE = THEATRE.clip;
        yield return new WaitWhile(() => AudioIsDone());

        if (Game.GetSave("choice05_shovel") != 1)
        {
            Game.LoadLevelIfNotCollectorMode(10);
        }
        else
        {
            StartCoroutine(Checkpoint26());
        }
    }
}
