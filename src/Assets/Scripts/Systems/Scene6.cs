/*
 * Runs the next tape segment, with two chained choices and a hidden achievement button. Start
 * plays the insert and startup effects, then dispatches to the CheckpointN coroutine for the
 * stored checkpoint. The left option at checkpoint 20 leads to Checkpoint21 and a second choice.
 * That choice's left answer ends on a game-over screen, and its right answer loads level 9. The
 * right option at 20 goes through Checkpoint22 to level 9. The button is wired in Start and made
 * clickable only by OnPause_event during the first ten seconds of the fatal clip.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class Scene6 : VHS_system
{
    public AudioClip _achievement;
    public Vector2 _allowedTimestamp;
    public Button _achievementButton;
    public VideoClip _primaryMovieData;
    public VideoClip _choiceLEFT;
    public VideoClip _choiceRIGHT;
    public VideoClip _choiceLEFT2;
    public VideoClip _choiceRIGHT2;
    public Sprite[] _choiceImg;
    public Sprite[] _choiceImg2;

    private IEnumerator Start()
    {
        // The listener is attached before any yield, so it is in place before any checkpoint
        // coroutine runs.
        _achievementButton.onClick.AddListener(GetAchievement);
        // On a fresh entry, checkpoint 20 is saved before the tape effects. _blueScreen is
        // switched off only in this branch, since only this branch can turn it on.
        if (Game.GetCheckpoint() < 20)
        {
            Save(20);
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

        // Dispatches by name, so checkpoint 21 resumes at Checkpoint21 and its second choice.
        StartCoroutine("Checkpoint" + Game.GetCheckpoint());
    }

    private IEnumerator Checkpoint20()
    {
        string[] decisionL = { "There's a shovel. I might need it. I can steal it, but I could risk getting spotted.", "Tam jest saperka. Może mi się przyda. Mam szansę ją ukraść, ale mogą mnie zauważyć." };
        string[] decisionR = { "I should leave while I still have the chance, but I don't have any additional gear.", "Powinienem odejść póki jeszcze mogę, ale nie mam żadnego dodatkowego sprzętu." };

        ChangeToMovie(_primaryMovieData);
        yield return new WaitForSeconds(0.25f);
        _power = true;
        // Releases playback once time is within one second of the clip length.
        yield return new WaitWhile(() => THEATRE.time < THEATRE.clip.length - 1);
        _power = false;
        currentMOVIE = null;
        if (_gui.VHS_state != GUIsystem.VHS.PLAY) Play();

        yield return new WaitWhile(() => AudioIsDone());

        // The first image, text and coroutine in each array form the left option. The decision
        // bodies run only when the chosen iterator is iterated.
        _decisionManager.Choice(_choiceImg, new string[] { decisionL[currentLanguage], decisionR[currentLanguage] }, new IEnumerator[] { DecisionLEFT(), DecisionRIGHT() });
    }

    private IEnumerator DecisionRIGHT()
    {
        // Right (leave) saves checkpoint 22 and plays _choiceRIGHT. Left (shovel) saves 21 and
        // opens the second choice. The choice05_shovel flag is read again in later segments.
        SetScore(184833);
        Game.Save("choice05_leave", 1);
        yield return new WaitForSeconds(0.01f);
        Save(22);
        StartCoroutine(Checkpoint22());
    }

    private IEnumerator DecisionLEFT()
    {
        SetScore(184832);
        Game.Save("choice05_shovel", 1);
        yield return new WaitForSeconds(0.01f);
        Save(21);
        StartCoroutine(Checkpoint21());
    }

    private IEnumerator Checkpoint21()
    {
        string[] decisionL = { "I should run while they are distracted. I have a lower chance of getting shot while I am running.", "Powinienem uciekać póki mnie nie widzą. W ruchu ciężej będzie mnie trafić." };
        string[] decisionR = { "Sneaking away is risky, but if they don't turn around I should be able to get away safe.", "Skradanie się z powrotem jest ryzykowne, ale jeśli się nie odwrócą będę bezpieczny." };

        ChangeToMovie(_choiceLEFT);
        yield return new WaitForSeconds(1.25f);
        _power = true;
        yield return new WaitWhile(() => THEATRE.time < THEATRE.clip.length - 1);
        _power = false;
        currentMOVIE = null;
        if (_gui.VHS_state != GUIsystem.VHS.PLAY) Play();

        yield return new WaitWhile(() => AudioIsDone());

        // Uses the second image set. Neither second-choice coroutine calls Save, so the last
        // checkpoint written here stays 21, and a rewind returns to this clip and choice.
        _decisionManager.Choice(_choiceImg2, new string[] { decisionL[currentLanguage], decisionR[currentLanguage] }, new IEnumerator[] { DecisionLEFT2(), DecisionRIGHT2() });
    }

    private IEnumerator DecisionRIGHT2()
    {
        ChangeToMovie(_choiceRIGHT2);
        yield return new WaitForSeconds(1.25f);
        _power = true;
        yield return new WaitWhile(() => AudioIsDone());
        Game.LoadLevelIfNotCollectorMode(9);
    }

    private IEnumerator DecisionLEFT2()
    {
        ChangeToMovie(_choiceLEFT2);
        // On the fatal path the achievement unlock and the killed counter increment happen before
        // the first yield, as the clip starts.
        AchievementManager.AchievementUnlock(AchievementManager.Achievement.SURVIVAL_INSTINCTS, false);
        Game.Save("killed", Game.GetSave("killed") + 1);

        yield return new WaitForSeconds(1.25f);
        _power = true;
        yield return new WaitWhile(() => AudioIsDone());

        // Clearing currentMOVIE after the clip also closes the pause window, because OnPause_event
        // requires currentMOVIE to be _choiceLEFT2.
        currentMOVIE = null;
        if (_gui.VHS_state != GUIsystem.VHS.PLAY) Play();

        Effect(EffectType.VERY_STRONG);
        string[] gameoverText = { "Rewind and try again.", "Cofnij taśmę i spróbuj ponownie." };
        // The game-over prompt is picked by currentLanguage, like the choices. No level load
        // follows it.
        _gui.Display(gameoverText[currentLanguage], _gui.defaultSprite(1));
    }

    private IEnumerator Checkpoint22()
    {
        ChangeToMovie(_choiceRIGHT);
        yield return new WaitForSeconds(1.25f);
        _power = true;
        yield return new WaitWhile(() => AudioIsDone());
        Game.LoadLevelIfNotCollectorMode(9);
    }

    /// <summary>
    /// Hiding the button after the unlock keeps it from being clicked a second time in this scene.
    /// </summary>
    public void GetAchievement()
    {
        AudioManager.SFX.PlayOneShot(AudioManager.SFX_Item);
        AchievementManager.AchievementUnlock(AchievementManager.Achievement.I_TOLD_YOU_TO_BE_OUTSIDE_THE_FRAME, true);
        _achievementButton.gameObject.SetActive(false);
    }

    protected override void OnPause_event(bool toggle)
    {
        // Every call first disables the button. It is then enabled only when toggle is true,
        // _choiceLEFT2 is the current clip and the time is strictly between 0 and 10 s. A pause at
        // 4.2 s enables it; at 10 s, or with toggle false, it stays disabled.
        _achievementButton.interactable = false;
        if (toggle && currentMOVIE == _choiceLEFT2 && THEATRE.time > 0 && THEATRE.time < 10)
        {
            _achievementButton.interactable = true;
        }
    }
}
