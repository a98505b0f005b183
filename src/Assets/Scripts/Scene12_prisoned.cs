/*
 * Plays a branching chapter of subtitled video clips as a chain of coroutines, each tied to a
 * checkpoint number. Start runs a tape start-up sequence and then launches the coroutine whose
 * name matches the current checkpoint, so play can resume partway through the chain. Each
 * checkpoint coroutine saves its number, swaps in a clip, shows English or Polish subtitle lines
 * as the playback time passes set marks, and then starts its successor itself. Two choice prompts
 * and two timed input events split the chain into five endings. Each ending unlocks an
 * achievement, records the ending's title and a saved flag, and calls
 * LoadLevelIfNotCollectorMode(2).
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Video;

/// <summary>
/// Uses members not declared here, such as Save, ChangeToMovie, THEATRE, _power, currentMOVIE,
/// currentLanguage, _gui, _decisionManager and _qte. The coroutines share that state, and each one
/// hands off to the next only as its last step.
/// </summary>
public class Scene12_prisoned : VHS_system
{
    #region Video Content

    /// <summary>
    /// The four main clips play in sequence at checkpoints 40, 41, 42 and 43, and the last of them
    /// ends at the first choice.
    /// </summary>
    public VideoClip primary_MovieData;
    public VideoClip secondary_MovieData;
    public VideoClip terciary_MovieData;
    public VideoClip quattour_MovieData;

    /// <summary>
    /// Sprite sets handed to the decision manager: choicePrimary for the choice after checkpoint
    /// 43, and choiceSecondary for the one after checkpoint 49.
    /// </summary>
    public Sprite[] choicePrimary;
    public Sprite[] choiceSecondary;

    /// <summary>
    /// Branch clips: saveIvan plays at 47 and leaveIvan at 52. The ending clips play at 53
    /// (FORHONOR), 54 (KIA), 50 (FALSECOURAGE), 51 (RODIANEXECUTION) and 55 (FINALSACRIFICE).
    /// </summary>
    public VideoClip saveIvan_MovieData;
    public VideoClip leaveIvan_MovieData;
    public VideoClip endingFORHONOR_MovieData;
    public VideoClip endingKIA_MovieData;
    public VideoClip endingFALSECOURAGE_MovieData;
    public VideoClip endingRODIANEXECUTION_MovieData;
    public VideoClip endingFINALSACRIFICE_MovieData;

    /// <summary>
    /// failQTE plays at 49, after the input event in Checkpoint47 takes its failure path;
    /// decisionSAVE and decisionLEAVE play at 45 and 46, after the first choice.
    /// </summary>
    public VideoClip failQTE_MovieData;
    public VideoClip decisionSAVE_MovieData;
    public VideoClip decisionLEAVE_MovieData;

    #endregion

    /// <summary>
    /// Picks between a long and a short start-up. With a saved checkpoint below 40 it saves 40,
    /// plays the insert effect if needed and holds the line effect for a random 1 to 3 seconds;
    /// otherwise it plays the startup sound with a short line effect before resuming.
    /// </summary>
    IEnumerator Start()
    {
        if (Game.GetCheckpoint() < 40)
        {
            Save(40);

            // PlayerPrefs.GetInt returns 0 when the key is missing, so the blue screen and insert
            // sound play only until the flag is set to 1 on the next line. Later entries go
            // straight to the 0.75 second wait.
            if (PlayerPrefs.GetInt("_tapeInserted") == 0)
            {
                PlayerPrefs.SetInt("_tapeInserted", 1);
                yield return new WaitForSeconds(0.25f);
                _blueScreen.enabled = true;

                yield return new WaitForSeconds(0.25f);
                AudioManager.SFX.PlayOneShot(AudioManager.SFX_TapeInsert);
            }

            // With the insert effect the delay before the line effect is 0.25 + 0.25 + 0.75 = 1.25
            // seconds; without it the delay is 0.75 seconds.
            yield return new WaitForSeconds(0.75f);

            VHSLineStart();

            // Random.Range with float bounds returns a value from 1 to 3 inclusive, so the
            // start-up length varies between runs.
            yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 3f));

            _blueScreen.enabled = false;
            AudioManager.SFX.PlayOneShot(AudioManager.SFX_Startup);
        }
        else
        {
            // Resuming from a later checkpoint skips the insert effect and the random wait, which
            // gives 0.05 + 0.5 = 0.55 seconds before the cancel below.
            yield return new WaitForSeconds(0.05f);
            AudioManager.SFX.PlayOneShot(AudioManager.SFX_Startup);
            VHSLineStart();

            yield return new WaitForSeconds(0.5f);
        }

        // Both branches reach this point, so the line effect started in either one is cancelled
        // before the checkpoint coroutine begins.
        VHSLineCancel();
        yield return new WaitForSeconds(0.25f);
        // The coroutine is looked up by its name string, so the current checkpoint must match a
        // CheckpointNN method declared in this class. For example, a value of 47 starts
        // Checkpoint47.
        StartCoroutine("Checkpoint" + Game.GetCheckpoint());
    }
    /// <summary>
    /// Opening clip: it saves 40 and starts primary_MovieData after a quarter second. It then shows
    /// thirteen subtitle lines as playback passes each mark from 58 to 147 seconds, and chains to
    /// Checkpoint41.
    /// </summary>
    IEnumerator Checkpoint40()
    {
        Save(40);

        yield return new WaitForSeconds(0.25f);
        ChangeToMovie(primary_MovieData);
        _power = true;

        // Each subtitle array holds the English line at index 0 and the Polish line at index 1.
        // currentLanguage must therefore be 0 or 1, or the lookup throws IndexOutOfRangeException.
        string[] text00 = { "Dimitri: How is it going?\nRodion: Good.",
            "Dimitri: Jak leci?\nRodion: Dobrze." };
        string[] text01 = { "Rodion: Something happened on your watch?\nDimitri: Not really.",
            "Rodion: Znalazłeś coś na patrolu?\nDimitri: Nic specjalnego." };
        string[] text02 = { "Rodion: It's quiet lately.",
            "Rodion: Ostatnio jest cicho." };
        string[] text03 = { "Dimitri: Yeah?\nRodion: Yeah.",
            "Dimitri: Tak?\nRodion: Tak." };
        string[] text04 = { "Dimitri: How much vodka do we have?\nRodion: Not enough.",
            "Dimitri: Ile mamy wódki?\nRodion: Za mało." };
        string[] text05 = { "Rodion: Take a sip.",
            "Rodion: Weź łyka." };
        string[] text06 = { "Rodion: Eat something.",
            "Rodion: Zjedz coś." };
        string[] text07 = { "Dimitri: Fuck.",
            "Dimitri: Kurwa." };
        string[] text08 = { "Dimitri: I hate this place.",
            "Dimitri: Nienawidzę tego miejsca." };
        string[] text09 = { "Rodion: Same.",
            "Rodion: Ja też." };
        string[] text10 = { "Dimitri: It's time for your watch.\nRodion: Alright.",
            "Dimitri: Twoja tura na patrol, co?.\nRodion: Jasne." };
        string[] text11 = { "Ivan: Get up.",
            "Ivan: Wstawaj." };
        string[] text12 = { "Ivan: We're moving out.",
            "Ivan: Ruszamy." };

        // Each WaitUntil checks the playback time every frame, and the marks rise in order, so the
        // lines appear one after another. If playback is already past several marks, those waits
        // pass on successive frames and the lines are shown in quick succession.
        yield return new WaitUntil(() => { return THEATRE.time > 58; });
        // The third argument is left out here, unlike most calls, so Display's own default for
        // that parameter applies.
        _gui.Display(text00[currentLanguage]);

        yield return new WaitUntil(() => { return THEATRE.time > 66; });
        _gui.Display(text01[currentLanguage], null, 4);

        yield return new WaitUntil(() => { return THEATRE.time > 70; });
        _gui.Display(text02[currentLanguage], null, 3);

        yield return new WaitUntil(() => { return THEATRE.time > 73; });
        _gui.Display(text03[currentLanguage], null, 2);

        yield return new WaitUntil(() => { return THEATRE.time > 77; });
        _gui.Display(text04[currentLanguage], null, 3);

        yield return new WaitUntil(() => { return THEATRE.time > 84; });
        _gui.Display(text05[currentLanguage], null, 2);

        yield return new WaitUntil(() => { return THEATRE.time > 90; });
        _gui.Display(text06[currentLanguage], null, 2);

        yield return new WaitUntil(() => { return THEATRE.time > 102; });
        _gui.Display(text07[currentLanguage], null, 2);

        yield return new WaitUntil(() => { return THEATRE.time > 104; });
        _gui.Display(text08[currentLanguage], null, 2);

        yield return new WaitUntil(() => { return THEATRE.time > 107; });
        _gui.Display(text09[currentLanguage], null, 2);

        yield return new WaitUntil(() => { return THEATRE.time > 113; });
        _gui.Display(text10[currentLanguage], null, 4);

        yield return new WaitUntil(() => { return THEATRE.time > 131; });
        _gui.Display(text11[currentLanguage], null, 3);

        yield return new WaitUntil(() => { return THEATRE.time > 147; });
        _gui.Display(text12[currentLanguage], null, 3);

        // WaitWhile resumes only once AudioIsDone() returns false. The next checkpoint therefore
        // waits on that condition, not on the video time.
        yield return new WaitWhile(() => { return AudioIsDone(); });

        // Calling Checkpoint41() only builds the iterator; Save(41) inside it runs when
        // StartCoroutine begins it.
        StartCoroutine(Checkpoint41());
    }
    /// <summary>
    /// Second clip, started after a one second pause. It shows nine subtitle lines between 1 and 40
    /// seconds, then chains to Checkpoint42.
    /// </summary>
    IEnumerator Checkpoint41()
    {
        Save(41);

        yield return new WaitForSeconds(1);
        ChangeToMovie(secondary_MovieData);
        _power = true;

        string[] text00 = { "Rodion: I don't trust him\nDimitri: Why?",
            "Rodion: Nie ufam mu.\nDimitri: Dlaczego?" };
        string[] text01 = { "Rodion: He is so insecure from the start.",
            "Rodion: Od początku jest taki niepewny." };
        string[] text02 = { "Dimitri: I don't know. Maybe?",
            "Dimitri: Nie wiem. Może?" };
        string[] text03 = { "Dimitri: You're imagining things",
            "Dimitri: Wydaje Ci się." };
        string[] text04 = { "Rodion: People are changing here",
            "Rodion: Ludzie się zmienili." };
        string[] text05 = { "Rodion & Dimitri: War changed people",
            "Rodion & Dimitri: Wojna zmienia ludzi." };
        string[] text06 = { "Dimitri: You've guessed it", 
            "Dimitri: Jakbyś zgadł." };
        string[] text07 = { "Rodion: Everything is...",
            "Rodion: Wszystko jest..." };
        string[] text08 = { "Rodion: Get up!",
            "Rodion: Wstawaj!" };

        yield return new WaitUntil(() => { return THEATRE.time > 1; });
        _gui.Display(text00[currentLanguage]);

        yield return new WaitUntil(() => { return THEATRE.time > 5; });
        _gui.Display(text01[currentLanguage], null, 4);

        yield return new WaitUntil(() => { return THEATRE.time > 9; });
        _gui.Display(text02[currentLanguage]);

        yield return new WaitUntil(() => { return THEATRE.time > 12; });
        _gui.Display(text03[currentLanguage]);

        yield return new WaitUntil(() => { return THEATRE.time > 16; });
        _gui.Display(text04[currentLanguage]);

        yield return new WaitUntil(() => { return THEATRE.time > 20; });
        _gui.Display(text05[currentLanguage], null, 2);

        yield return new WaitUntil(() => { return THEATRE.time > 23; });
        _gui.Display(text06[currentLanguage], null, 2);

        yield return new WaitUntil(() => { return THEATRE.time > 25; });
        _gui.Display(text07[currentLanguage]);

        yield return new WaitUntil(() => { return THEATRE.time > 40; });
        _gui.Display(text08[currentLanguage], null, 2);

        yield return new WaitWhile(() => { return AudioIsDone(); });

        StartCoroutine(Checkpoint42());
    }
    /// <summary>
    /// Third clip, started after a 1.5 second pause. It shows seventeen subtitle lines from the
    /// start up to 58 seconds, then chains to Checkpoint43.
    /// </summary>
    IEnumerator Checkpoint42()
    {
        Save(42);
        yield return new WaitForSeconds(1.5f);
        ChangeToMovie(terciary_MovieData);

        _power = true;

        string[] text00 = { "Rodion: Are you okay?\nDimitri: Fuck...",
            "Rodion: Wszystko w porządku?\nDimitri: Kurwa..." };
        string[] text01 = { "Dimitri: I thought I was a goner.",
            "Dimitri: Myślałem, że już po mnie." };
        string[] text02 = { "Rodion: You have a few bruises, but at least you're in one piece.",
            "Rodion: Masz kilka zadrapań, ale przynajmniej jesteś w jednym kawałku." };
        string[] text03 = { "Rodion: Ivan betrayed us.\nDimitri: Son of a bitch!",
            "Rodion: Ivan nas zdradził.\nDimitri: Sukinsyn!" };
        string[] text05 = { "Rodion: Help me hunt him down.",
            "Rodion: Pomóż mi go wytropić." };
        string[] text06 = { "Dimitri: Do you have a gun?",
            "Dimitri: Masz jakąś broń?" };
        string[] text07 = { "Rodion: No, but we will find it. Like we did before.",
            "Rodion: Nie, ale ją znajdziemy. Tak jak robiliśmy to wcześniej." };
        string[] text08 = { "Dimitri: Fucking hell!",
            "Dimitri: Kurwa mać!" };
        string[] text09 = { "Rodion: We will survive this!\nDimitri: Everything went to shit.",
            "Rodion: Przetrwamy to!\nDimitri: Wszystko poszło w cholerę." };
        string[] text10 = { "Dimitri: How many of them are there?\nRodion: Seven, Eight. I don't know.",
            "Dimitri: Ilu ich jest?\nRodion: Siedmiu. Ośmiu. Nie wiem." };
        string[] text11 = { "Dimitri: We're fucked.",
            "Dimitri: Mamy przejebane." };
        string[] text12 = { "Dimitri: What about backup?",
            "Dimitri: Co ze wsparciem?" };
        string[] text13 = { "Rodion: We're alone.",
            "Rodion: Jesteśmy sami." };
        string[] text14 = { "Dimitri: We have to work together then.",
            "Dimitri: W takim razie musimy współpracować." };
        string[] text15 = { "Rodion: I agree.",
            "Rodion: Zgadzam się." };
        string[] text16 = { "Dimitri: Let's take a look around.",
            "Dimitri: Rozejrzyjmy się." };
        string[] text17 = { "Rodion: Right.",
            "Rodion: Racja." };

        // The first line is shown at once, with no time check, right after the clip change and the
        // power flag.
        _gui.Display(text00[currentLanguage], null, 2);

        yield return new WaitUntil(() => { return THEATRE.time > 3; });
        _gui.Display(text01[currentLanguage]);

        yield return new WaitUntil(() => { return THEATRE.time > 7; });
        _gui.Display(text02[currentLanguage], null, 11);

        yield return new WaitUntil(() => { return THEATRE.time > 11; });
        _gui.Display(text03[currentLanguage]);

        yield return new WaitUntil(() => { return THEATRE.time > 15; });
        _gui.Display(text05[currentLanguage]);

        yield return new WaitUntil(() => { return THEATRE.time > 18; });
        _gui.Display(text06[currentLanguage]);

        yield return new WaitUntil(() => { return THEATRE.time > 21; });
        _gui.Display(text07[currentLanguage]);

        yield return new WaitUntil(() => { return THEATRE.time > 24; });
        _gui.Display(text08[currentLanguage]);

        yield return new WaitUntil(() => { return THEATRE.time > 28; });
        _gui.Display(text09[currentLanguage], null, 4);

        yield return new WaitUntil(() => { return THEATRE.time > 33; });
        _gui.Display(text10[currentLanguage], null, 5);

        yield return new WaitUntil(() => { return THEATRE.time > 40; });
        _gui.Display(text11[currentLanguage]);

        yield return new WaitUntil(() => { return THEATRE.time > 43; });
        _gui.Display(text12[currentLanguage]);

        yield return new WaitUntil(() => { return THEATRE.time > 46; });
        _gui.Display(text13[currentLanguage]);

        yield return new WaitUntil(() => { return THEATRE.time > 49; });
        _gui.Display(text14[currentLanguage]);

        yield return new WaitUntil(() => { return THEATRE.time > 53; });
        _gui.Display(text15[currentLanguage], null, 2);

        yield return new WaitUntil(() => { return THEATRE.time > 55; });
        _gui.Display(text16[currentLanguage]);

        yield return new WaitUntil(() => { return THEATRE.time > 58; });
        _gui.Display(text17[currentLanguage]);

        yield return new WaitWhile(() => { return AudioIsDone(); });

        StartCoroutine(Checkpoint43());
    }
    /// <summary>
    /// Last shared clip. It has no subtitles and ends at the first choice, whose two options lead
    /// to Checkpoint45 and Checkpoint46.
    /// </summary>
    IEnumerator Checkpoint43()
    {
        Save(43);

        // The clip is changed before the quarter-second wait, the reverse of the order in
        // Checkpoint40 to Checkpoint42.
        ChangeToMovie(quattour_MovieData);
        yield return new WaitForSeconds(0.25f);

        _power = true;

        // Resumes in the final second of the clip; for a 30 second clip, that is once the time
        // passes 29.
        yield return new WaitUntil(() => { return THEATRE.time > THEATRE.clip.length - 1; });

        // Before the prompt, power goes off, currentMOVIE is cleared, and Play() is called if the
        // GUI's VHS state is anything other than PLAY. Each later clip that ends in a choice, an
        // input event or an ending runs the same steps, in this order or a slightly different one.
        _power = false;
        currentMOVIE = null;

        if (_gui.VHS_state != GUIsystem.VHS.PLAY)
            Play();

        //-- Decision

        string[] decisionL = { "Rodion is in danger. I can try to help him, but what if I was in that situation? \nCould I count on him?",
            "Rodion jest w niebezpieczeństwie. Mogę spróbować mu pomóc, ale co gdybym ja był w tej sytuacji?\nCzy mógłbym na niego liczyć?" };

        string[] decisionR = { "He would leave me as well. He isn't worth my trouble. ",
            "Też by mnie zostawił. Nie jest wart kłopotów." };

        yield return new WaitWhile(() => { return AudioIsDone(); });

        // Checkpoint45() and Checkpoint46() only create iterators here; their bodies, including
        // Save, do not run until the decision manager starts one. The decisionL text is paired
        // with Checkpoint45 and the decisionR text with Checkpoint46.
        _decisionManager.Choice(choicePrimary, new string[] { decisionL[currentLanguage], decisionR[currentLanguage] }, new IEnumerator[] { Checkpoint45(), Checkpoint46() });
    }
    /// <summary>
    /// Help branch: it plays the decisionSAVE clip with two lines at 17 and 22 seconds, then
    /// continues to Checkpoint47.
    /// </summary>
    IEnumerator Checkpoint45()
    {
        Save(45);
        ChangeToMovie(decisionSAVE_MovieData);
        yield return new WaitForSeconds(0.25f);

        _power = true;

        string[] text00 = { "Dimitri: You're hurt!",
            "Dimitri: Jesteś ranny!" };

        string[] text01 = { "Dimitri: C'mon. We gotta get fuck out of here!",
            "Dimitri: Chodź. Musimy stąd spierdalać!" };

        yield return new WaitUntil(() => { return THEATRE.time > 17; });
        _gui.Display(text00[currentLanguage], null, 2);

        yield return new WaitUntil(() => { return THEATRE.time > 22; });
        _gui.Display(text01[currentLanguage], null, 3);

        yield return new WaitWhile(() => { return AudioIsDone(); });
        StartCoroutine(Checkpoint47());
    }
    /// <summary>
    /// Leave branch: it plays decisionLEAVE with no subtitles and goes on to Checkpoint52.
    /// </summary>
    IEnumerator Checkpoint46()
    {
        Save(46);

        ChangeToMovie(decisionLEAVE_MovieData);
        yield return new WaitForSeconds(0.25f);

        _power = true;

        yield return new WaitWhile(() => { return AudioIsDone(); });
        StartCoroutine(Checkpoint52());
    }
    /// <summary>
    /// Plays saveIvan after a 1.25 second pause plus a quarter second and shows five lines. It then
    /// cuts power at 48 seconds and starts an input event at 50.
    /// </summary>
    IEnumerator Checkpoint47()
    {
        Save(47);
        yield return new WaitForSeconds(1.25f);

        ChangeToMovie(saveIvan_MovieData);
        yield return new WaitForSeconds(0.25f);

        _power = true;

        string[] text00 = { "Dimitri: Sit down.\nIvan: Find them!",
            "Dimitri: Usiądź.\nIvan: Znaleźć ich!" };

        string[] text01 = { "Dimitri: Listen, I'll try to get to him. Stay low.",
            "Dimitri: Słuchaj, spróbuję się do niego dostać. Siedź tu." };

        string[] text02 = { "Soldier: I think I saw them going somewhere there.",
            "Soldier: Chyba widziałem ich gdzieś tam." };

        string[] text03 = { "Ivan: Alright, go check that sector and bring them to me.",
            "Ivan: Dobra, idź sprawdź ten sektor i przyprowadź ich do mnie." };

        string[] text04 = { "Ivan: I knew you were coming, you son of a bitch!",
            "Ivan: Wiedziałem że przyjdziesz, ty skurwysynu!" };

        yield return new WaitUntil(() => { return THEATRE.time > 1; });
        _gui.Display(text00[currentLanguage], null, 3);

        yield return new WaitUntil(() => { return THEATRE.time > 4; });
        _gui.Display(text01[currentLanguage], null, 4);

        yield return new WaitUntil(() => { return THEATRE.time > 23; });
        _gui.Display(text02[currentLanguage], null, 3);

        yield return new WaitUntil(() => { return THEATRE.time > 27; });
        _gui.Display(text03[currentLanguage], null, 4);

        yield return new WaitUntil(() => { return THEATRE.time > 45; });
        _gui.Display(text04[currentLanguage], null, 4);

        // Resumes at 48 seconds or later. The next wait still reads THEATRE.time, so reaching the
        // event at 50 depends on that time still advancing after power is cut.
        yield return new WaitWhile(() => { return THEATRE.time < 48; });

        _power = false;
        currentMOVIE = null;

        if (_gui.VHS_state != GUIsystem.VHS.PLAY)
            Play();

        yield return new WaitWhile(() => { return THEATRE.time < 50; });
        // QTE_Event gets the DOWN type, 1f and two unstarted coroutines. Judging by the coroutines
        // passed, the first leads to the Final Sacrifice ending and the second to the failQTE
        // clip.
        _qte.QTE_Event(QTE.QTE_Type.DOWN, 1f, CheckpointFinalQTE_win(), Checkpoint49());
    }
    /// <summary>
    /// Failure path of the first input event. It switches to failQTE_MovieData under a very strong
    /// effect, shows two lines, and ends on the second choice between Checkpoint50 and
    /// Checkpoint51.
    /// </summary>
    IEnumerator Checkpoint49()
    {
        Save(49);

        ChangeToMovie(failQTE_MovieData);
        // The effect is set to VERY_STRONG and back to NONE around the 0.25 second wait, so the
        // strong effect covers only the clip switch.
        Effect(VHS_system.EffectType.VERY_STRONG);
        yield return new WaitForSeconds(0.25f);
        Effect(VHS_system.EffectType.NONE);

        _power = true;

        string[] text00 = { "Ivan: This isn't about you. It's about Rodion.",
            "Ivan: Tu nie chodzi o ciebie. Tu chodzi o Rodiona." };
        string[] text01 = { "Dimitri: What the fuck am I supposed to do!?\nIvan: Help me find him or I will fucking kill you!",
            "Dimitri: Co ja mam z tym kurwa zrobić!?\nIvan: Pomóż mi go znaleźć, albo cię zapierdolę!" };

        yield return new WaitUntil(() => { return THEATRE.time > 12; });
        _gui.Display(text00[currentLanguage], null, 2);

        yield return new WaitUntil(() => { return THEATRE.time > 14; });
        _gui.Display(text01[currentLanguage], null, 4);

        // Same final-second wait as in Checkpoint43, measured on the failQTE clip.
        yield return new WaitUntil(() => { return THEATRE.time > THEATRE.clip.length - 1; });

        _power = false;
        currentMOVIE = null;

        if (_gui.VHS_state != GUIsystem.VHS.PLAY)
            Play();

        //Decision

        string[] decisionL = { "I can't betray him. He's my friend after all. I'd rather die that give him away.",
            "Nie mogę go zdradzić. Jest moim przyjacielem. Prędzej zdechnę niż go wydam." };

        string[] decisionR = { "I have to betray him, if I want to survive. It's my only chance.",
            "Muszę go zdradzić, jeśli chcę przeżyć. To moja jedyna szansa." };

        yield return new WaitWhile(() => { return AudioIsDone(); });

        // As with the first choice, both coroutines are created here but only the chosen one runs:
        // decisionL leads to Checkpoint50 and decisionR to Checkpoint51.
        _decisionManager.Choice(choiceSecondary, new string[] { decisionL[currentLanguage], decisionR[currentLanguage] }, new IEnumerator[] { Checkpoint50(), Checkpoint51() });
    }
    /// <summary>
    /// False Courage ending: it unlocks its achievement before the clip starts, shows two lines,
    /// then shuts the clip down and records the ending.
    /// </summary>
    IEnumerator Checkpoint50()
    {
        Save(50);
        yield return new WaitForSeconds(1f);

        AchievementManager.AchievementUnlock(AchievementManager.Achievement.FALSE_COURAGE, true);
        ChangeToMovie(endingFALSECOURAGE_MovieData);

        yield return new WaitForSeconds(0.75f);
        _power = true;

        string[] text00 = { "Ivan: Do you understand!?\nDimitri: Fuck you!",
            "Ivan: Rozumiesz!?\nDimitri: Pierdol się!" };
        string[] text01 = { "Ivan: Now you're fucked!",
            "Ivan: No to masz przejebane!" };

        yield return new WaitUntil(() => { return THEATRE.time > 1; });
        _gui.Display(text00[currentLanguage], null, 2);

        yield return new WaitUntil(() => { return THEATRE.time > 3; });
        _gui.Display(text01[currentLanguage], null, 2);

        // After the audio wait, the clip is released and Play() is forced if needed before power
        // goes off. Every ending in this class uses this order.
        yield return new WaitWhile(() => { return AudioIsDone(); });
        currentMOVIE = null;

        if (_gui.VHS_state != GUIsystem.VHS.PLAY)
            Play();

        _power = false;

        // Only the current language's entry of Game.ending is written, with the title in that
        // language; the other entry is left as it was.
        string[] ending_translation = { "False Courage", "Fałszywa odwaga" };

        Game.ending[currentLanguage] = ending_translation[currentLanguage];
        // Game.Save stores 1 under a key unique to this ending. Across the five endings the keys
        // are ending_falsecourage, ending_rodionexecution, ending_forhonor, ending_kia and
        // ending_finalsacrifice, and each ending then calls LoadLevelIfNotCollectorMode with 2.
        Game.Save("ending_falsecourage", 1);
        Game.LoadLevelIfNotCollectorMode(2);
    }
    /// <summary>
    /// Rodion Execution ending: it unlocks the achievement after one second, then switches the clip
    /// and turns power on with no extra wait. It shows ten lines between 1 and 49 seconds.
    /// </summary>
    IEnumerator Checkpoint51()
    {
        Save(51);
        yield return new WaitForSeconds(1);

        AchievementManager.AchievementUnlock(AchievementManager.Achievement.RODION_EXECUTION, true);
        ChangeToMovie(endingRODIANEXECUTION_MovieData);

        _power = true;

        string[] text00 = { "Dimitri: Let's move. They found us!",
            "Dimitri: Idziemy. Znaleźli nas!" };
        string[] text01 = { "Dimitri: You've found a gun?\nRodion: Yeah, here you go.",
            "Dimitri: Znalazłeś broń?\nRodion: Tak, trzymaj." };

        string[] text02 = { "Ivan: Well, well...",
            "Ivan: Proszę, proszę..." };
        string[] text03 = { "Rodion: I don't understand...",
            "Rodion: Nie rozumiem..." };
        string[] text04 = { "Rodion: You've betrayed me!",
            "Rodion: Zdradziłeś mnie!" };
        string[] text05 = { "Dimitri: I'm sorry.",
            "Dimitri: Przykro mi." };
        string[] text06 = { "Dimitri: Only one of us...",
            "Dimitri: Tylko jeden z nas..." };
        string[] text07 = { "Ivan: It's time for your friend Rodion! Kill him!",
            "Ivan: Czas na twojego przyjaciela Rodiona! Zabij go!" };
        string[] text08 = { "Rodion: Please, no...", 
            "Rodion: Proszę, nie..." };
        string[] text09 = { "Dimitri: I'm sorry.",
            "Dimitri: Przepraszam." };

        yield return new WaitUntil(() => { return THEATRE.time > 1; });
        _gui.Display(text00[currentLanguage], null, 3);

        yield return new WaitUntil(() => { return THEATRE.time > 6; });
        _gui.Display(text01[currentLanguage], null, 4);

        yield return new WaitUntil(() => { return THEATRE.time > 14; });
        _gui.Display(text02[currentLanguage], null, 2);

        yield return new WaitUntil(() => { return THEATRE.time > 16; });
        _gui.Display(text03[currentLanguage], null, 4);

        yield return new WaitUntil(() => { return THEATRE.time > 21; });
        _gui.Display(text04[currentLanguage], null, 4);

        yield return new WaitUntil(() => { return THEATRE.time > 26; });
        _gui.Display(text05[currentLanguage], null, 4);

        yield return new WaitUntil(() => { return THEATRE.time > 28; });
        _gui.Display(text06[currentLanguage], null, 3);

        yield return new WaitUntil(() => { return THEATRE.time > 34; });
        _gui.Display(text07[currentLanguage], null, 4);

        yield return new WaitUntil(() => { return THEATRE.time > 44; });
        _gui.Display(text08[currentLanguage], null, 3);

        yield return new WaitUntil(() => { return THEATRE.time > 49; });
        _gui.Display(text09[currentLanguage], null, 3);

        yield return new WaitWhile(() => { return AudioIsDone(); });
        currentMOVIE = null;

        if (_gui.VHS_state != GUIsystem.VHS.PLAY)
            Play();

        _power = false;

        string[] ending_translation = { "Rodion Execution", "Egzekucja Rodiona" };

        Game.ending[currentLanguage] = ending_translation[currentLanguage];
        Game.Save("ending_rodionexecution", 1);
        Game.LoadLevelIfNotCollectorMode(2);
    }
    /// <summary>
    /// Leave path: it plays leaveIvan with four lines and cuts power at three quarters of the
    /// clip's length. In the last second it starts a RIGHT input event whose outcomes are
    /// Checkpoint53 and Checkpoint54.
    /// </summary>
    IEnumerator Checkpoint52()
    {
        Save(52);
        yield return new WaitForSeconds(0.25f);

        // Power is turned on before the clip change here, the reverse of the order in the other
        // checkpoints.
        _power = true;
        ChangeToMovie(leaveIvan_MovieData);

        string[] text00 = { "Soldier: Stop right there!",
            "Soldier: Stój!" };
        string[] text01 = { "Ivan: This is your last fight, bitch!",
            "Ivan: To twoja ostatnio walka, szmato!" };
        string[] text02 = { "Dimitri: Show me what you got, dog!",
            "Dimitri: Pokaż co potrafisz, psie!" };
        string[] text03 = { "Dimitri: Traitor!\nIvan: Fuck you!",
            "Dimitri: Zdrajca!\nIvan: Pierdol się!" };

        yield return new WaitUntil(() => { return THEATRE.time > 1; });
        _gui.Display(text00[currentLanguage], null, 2);

        yield return new WaitUntil(() => { return THEATRE.time > 9; });
        _gui.Display(text01[currentLanguage], null, 3);

        yield return new WaitUntil(() => { return THEATRE.time > 13; });
        _gui.Display(text02[currentLanguage], null, 3);

        yield return new WaitUntil(() => { return THEATRE.time > 32; });
        _gui.Display(text03[currentLanguage], null, 4);

        // length - length/4 is the 75% point. For a 40 second clip this wait ends at 30 seconds,
        // and the wait below ends after 39.
        yield return new WaitWhile(() => { return THEATRE.time < THEATRE.clip.length - (THEATRE.clip.length / 4); });

        _power = false;
        currentMOVIE = null;

        if (_gui.VHS_state != GUIsystem.VHS.PLAY)
            Play();

        yield return new WaitWhile(() => { return THEATRE.time < THEATRE.clip.length - 1; });
        // Passes the int 1 where Checkpoint47 passes 1f. The coroutines passed are Checkpoint53
        // (For Honor) and Checkpoint54 (K.I.A.).
        _qte.QTE_Event(QTE.QTE_Type.RIGHT, 1, Checkpoint53(), Checkpoint54());
    }
    /// <summary>
    /// For Honor ending: it switches to its clip, unlocks the achievement 1.25 seconds later, and
    /// after the audio wait records the ending. It has no subtitles.
    /// </summary>
    IEnumerator Checkpoint53()
    {
        Save(53);

        ChangeToMovie(endingFORHONOR_MovieData);
        yield return new WaitForSeconds(1.25f);
        AchievementManager.AchievementUnlock(AchievementManager.Achievement.HONOR, true);

        _power = true;

        yield return new WaitWhile(() => { return AudioIsDone(); });
        currentMOVIE = null;

        if (_gui.VHS_state != GUIsystem.VHS.PLAY)
            Play();

        _power = false;

        string[] ending_translation = { "For honor", "Za honor" };

        Game.ending[currentLanguage] = ending_translation[currentLanguage];
        Game.Save("ending_forhonor", 1);
        Game.LoadLevelIfNotCollectorMode(2);
    }
    /// <summary>
    /// K.I.A. ending: it is built like Checkpoint53 but has its own clip, achievement and save key.
    /// </summary>
    IEnumerator Checkpoint54()
    {
        Save(54);
        ChangeToMovie(endingKIA_MovieData);
        yield return new WaitForSeconds(1.25f);
        AchievementManager.AchievementUnlock(AchievementManager.Achievement.KIA, true);

        _power = true;

        yield return new WaitWhile(() => { return AudioIsDone(); });
        currentMOVIE = null;

        if (_gui.VHS_state != GUIsystem.VHS.PLAY)
            Play();

        _power = false;

        // The same string is written for both languages, so no translation array is needed.
        Game.ending[currentLanguage] = "K.I.A.";
        Game.Save("ending_kia", 1);
        Game.LoadLevelIfNotCollectorMode(2);
    }
    /// <summary>
    /// Success path of the first input event. After one second it turns power back on and sets
    /// currentMOVIE from THEATRE.clip, after Checkpoint47 had set it to null. It then waits on the
    /// audio and moves to Checkpoint55. It calls no Save, so it records no checkpoint number of its
    /// own.
    /// </summary>
    IEnumerator CheckpointFinalQTE_win()
    {
        yield return new WaitForSeconds(1f);

        _power = true;
        currentMOVIE = THEATRE.clip;

        yield return new WaitWhile(() => { return AudioIsDone(); });

        StartCoroutine(Checkpoint55());
    }

    /// <summary>
    /// Final Sacrifice ending: it changes the clip and unlocks the achievement after 1.25 seconds.
    /// It shows two lines at 2 and 8 seconds, then runs the same shutdown and ending record as the
    /// other endings.
    /// </summary>
    IEnumerator Checkpoint55()
    {
        Save(55);

        ChangeToMovie(endingFINALSACRIFICE_MovieData);
        yield return new WaitForSeconds(1.25f);

        AchievementManager.AchievementUnlock(AchievementManager.Achievement.FINAL_SACRIFICE, true);

        _power = true;

        string[] text00 = { "Dimitri: We're dead. It's over. Let's try to take him down with us.",
            "Dimitri: Już po nas. To koniec. Spróbujmy go załatwić." };
        string[] text01 = { "Dimitri: Kill that motherfucker!",
            "Dimitri: Zabij tego skurwiela!" };

        yield return new WaitUntil(() => { return THEATRE.time > 2; });
        _gui.Display(text00[currentLanguage], null, 4);

        yield return new WaitUntil(() => { return THEATRE.time > 8; });
        _gui.Display(text01[currentLanguage], null, 3);

        yield return new WaitWhile(() => { return AudioIsDone(); });

        currentMOVIE = null;

        if (_gui.VHS_state != GUIsystem.VHS.PLAY)
            Play();

        _power = false;

        string[] ending_translation = { "Final Sacrifice", "Poświęcenie" };

        Game.ending[currentLanguage] = ending_translation[currentLanguage];
        Game.Save("ending_finalsacrifice", 1);
        Game.LoadLevelIfNotCollectorMode(2);
    }
}
