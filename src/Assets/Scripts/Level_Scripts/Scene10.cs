/*
 * Runs a short tape level that stores checkpoint 31, plays one clip and offers a choice. The right
 * option leads to a death clip and the game-over prompt. The left option plays its clip and then
 * may offer a second choice about ammunition, based on two earlier save flags. Each route ends by
 * loading level 11 or level 13 through Teleport.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Video;

public class Scene10 : VHS_system
{
    public VideoClip _primaryMovieData;
    public VideoClip _choiceLEFT, _choiceRIGHT;
    public Sprite[] _choiceImg;
    public Sprite[] _choiceImg_ammo;

    IEnumerator Start()
    {
        // Always stores checkpoint 31 at startup. Unlike Scene1, the startup sequence and the
        // coroutine name never depend on the stored checkpoint.
        Save(31);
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
        VHSLineCancel();
        yield return new WaitForSeconds(0.25f);
        StartCoroutine("Checkpoint31");
    }
    IEnumerator Checkpoint31()
    {
        string[] decisionL = new string[2] { "Maybe I should look through the windows; Just to be sure there's no one there.", 
            "Może powinienem spojrzeć przez okno, aby upewnić się że nikogo tam nie ma?" };
        string[] decisionR = new string[2] { "Maybe I should risk it and go for it; I can't lose too much time or I'll get caught!", 
            "Mogę zaryzykować i wejść do środka. Nie mogę tracić czasu. Inaczej zostanę złapany." };
        ChangeToMovie(_primaryMovieData);
        yield return new WaitForSeconds(0.25f);
        _power = true;
        // Waits until playback is within one second of the clip's length. For a 60 s clip this
        // continues at 59 s.
        yield return new WaitWhile(() => THEATRE.time < THEATRE.clip.length - 1f);
        _power = false;
        currentMOVIE = null;
        if (_gui.VHS_state != GUIsystem.VHS.PLAY) { Play(); }
        yield return new WaitWhile(() => AudioIsDone());
        // Left runs Correct and right runs ChoiceLose. The iterators are created here, but only
        // the chosen one is started.
        _decisionManager.Choice(_choiceImg, new string[2] { decisionL[currentLanguage], decisionR[currentLanguage] }, 
            new IEnumerator[2] { Correct(), ChoiceLose() });
    }

    /// <summary>
    /// Death branch: it adds one to "killed", plays the right-choice clip and then shows the rewind
    /// prompt.
    /// </summary>
    IEnumerator ChoiceLose()
    {
        ChangeToMovie(_choiceRIGHT);
        Game.Save("killed", Game.GetSave("killed") + 1);
        AchievementManager.AchievementUnlock(AchievementManager.Achievement.SURVIVAL_INSTINCTS, false);

        yield return new WaitForSeconds(1.25f);
        _power = true;
        yield return new WaitWhile(() => AudioIsDone());
        currentMOVIE = null;
        if (_gui.VHS_state != GUIsystem.VHS.PLAY) { Play(); }

        Effect(EffectType.VERY_STRONG);
        string[] gameoverText = new string[2] { "Rewind and try again.", "Cofnij taśmę i spróbuj ponownie." };
        _gui.Display(gameoverText[currentLanguage], _gui.defaultSprite(1));
    }
    IEnumerator Correct()
    {
        ChangeToMovie(_choiceLEFT);
        yield return new WaitForSeconds(1.25f);
        AchievementManager.AchievementUnlock(AchievementManager.Achievement.STEALING_TO_SURVIVE, true);
        _power = true;
        yield return new WaitWhile(() => AudioIsDone());
        _power = false;
        currentMOVIE = null;
        THEATRE.enabled = false;
        if (_gui.VHS_state != GUIsystem.VHS.PLAY) { Play(); }
        // The ammo choice is offered only when "choice05_shovel" is 1 and "choice07_ammo" is not
        // 1. In any other case level 13 is loaded directly.
        if (Game.GetSave("choice05_shovel") == 1 &&
            Game.GetSave("choice07_ammo") != 1)
        {
            string[] text1 = new string[2] { "I still have some spare time to look for ammunition.", "Nadal mam czas na znalezienie amunicji." };
            string[] decisionL = new string[2] { "Since the shovel bought me some time, I can use it to find some bandages and ammo.", 
                "Łopata kupiła mi trochę czasu. Mogę poszukać bandaży i amunicji." };
            string[] decisionR = new string[2] { "But maybe I should just get it over with it and abandon the ammunition.",
                "Z drugiej strony, może bez nich przeżyję?"  };

            _gui.Display(text1[currentLanguage], null);
            yield return new WaitForSeconds(4.75f);
            // Choosing to search runs AddSave(11), which sets "extraAmmo" and loads level 11.
            // Choosing to move on runs Teleport(13).
            _decisionManager.Choice(_choiceImg_ammo, new string[2] { decisionL[currentLanguage], decisionR[currentLanguage] }, 
                new IEnumerator[2] { AddSave(11), Teleport(13) });
        }
        else { StartCoroutine(Teleport(13)); }
    }
    /// <summary>
    /// Starts the level load right after saving the flag, then waits 1.25 s.
    /// </summary>
    IEnumerator AddSave(int scene)
    {
        Game.Save("extraAmmo", 1);
        StartCoroutine(Teleport(scene));
        yield return new WaitForSeconds(1.25f);
    }
    /// <summary>
    /// Loads the given level through LoadLevelIfNotCollectorMode and then waits 1.25 s.
    /// </summary>
    IEnumerator Teleport(int scene)
    {
        Game.LoadLevelIfNotCollectorMode(scene);
        yield return new WaitForSeconds(1.25f);
    }
}
