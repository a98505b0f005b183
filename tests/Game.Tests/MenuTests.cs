/*
 * Plays the boot scene and the main menu (build index 1) with key steps. The tests cover slots,
 * options, stage select, showcase, extras, statistics, slot deletion and the achievements the menu
 * grants. The constructor marks the warning as played, and ToMenu loads the menu, runs, moves to
 * the wanted slot and confirms. Slot0 seeds slot 0 keys, such as game_beaten, before the menu
 * opens. Shown and Scene read the output lines and the active build index.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    public MenuTests()
    {
        // Set before any scene loads, so each test's menu starts with the warning already counted
        // as seen.
        PlayerPrefs.SetInt("_warningPlayed", 1);
    }

    // slot 0's keys set to 1
    static void Slot0(params string[] keys)
    {
        foreach (string key in keys)
            PlayerPrefs.SetInt("slot0_" + key, 1);
    }

    static void Keys(params string[] lines)
    {
        foreach (string line in lines)
            Program.Step(line);
    }

    // the menu: past the warning, the slot picked, the intro skipped
    static void ToMenu(int slot = 0)
    {
        SceneManager.Load(1);
        Engine.Run(5.5f);
        // Each RightArrow moves one slot to the right of slot 0.
        for (int i = 0; i < slot; i++)
            Keys("RightArrow");
        Keys("Return", "Escape", "wait 0.5");
    }

    bool Shown(string line)
    {
        return Screen.Any(l => l.EndsWith(line));
    }

    static int Scene()
    {
        return SceneManager.GetActiveScene().buildIndex;
    }

    [Fact]
    public void BootSkipsTheSlidesOnceSeenAndStartsSteamOnItsKey()
    {
        // With _tutorial set, boot skips its slides. Q then starts Steam, whose message says it
        // was already running, and Return moves on to the menu at index 1.
        PlayerPrefs.SetInt("_tutorial", 1);
        SceneManager.Load(0);
        Engine.Run(5);
        Keys("Q", "wait 1", "Return", "wait 3");
        Assert.True(Shown("[text] _steamMessage: Already initialized! You | can start the game now"));
        Assert.Equal(1, Scene());
        // Nothing chose a language, so __Language reads 0.
        Assert.Equal(0, PlayerPrefs.GetInt("__Language"));
    }

    [Fact]
    public void SlotsShowTheirCheckpointAndResumeLoadsItsScene()
    {
        Game.currentSlot = 1;
        // Only slot 1 gets checkpoint 12, so slot 0 shows ~EMPTY~.
        Game.SaveCheckpoint(12);
        ToMenu(1);
        Keys("Return");
        Engine.RunUntil(() => Scene() != 1, 10);
        Assert.True(Shown("[text] _checkpointText: Checkpoint | 12") && Shown("[text] _checkpointText: ~EMPTY~"));
        Assert.True(Shown("[text] selectableMenu0: Resume"));
        // Checkpoint 12 resumes in build index 6, and currentSlot stays 1.
        Assert.Equal((6, 1), (Scene(), Game.currentSlot));
        Assert.Equal(0, Debug.Errors);
    }

    [Fact]
    public void OptionsAreSavedAppliedAndKeptAtTheNextStartAndOffQuits()
    {
        ToMenu();
        // Config.: volume down, frame cap up; extra settings: grayscale off, brightness down, 2nd layer and aberration off
        Keys("DownArrow", "Return", "DownArrow", "LeftArrow", "DownArrow", "RightArrow", "DownArrow", "Return",
            "LeftArrow", "UpArrow", "LeftArrow", "DownArrow", "DownArrow", "LeftArrow", "DownArrow", "LeftArrow",
            "Escape", "Escape", "DownArrow", "Return", "wait 8");
        Assert.True(Engine.QuitRequested);
        // One press takes the volume to 0.9, shown as 90, and one press takes the frame cap to 60.
        Assert.Equal((0.9f, 60), (AudioListener.volume, Application.targetFrameRate));
        Assert.Equal(0.8f, Object.FindObjectOfType<GammaCorrectionEffect>().brightnessAmount, 3);
        Assert.Equal((false, false, true), (Game.VHS_saturation, Game.VHS_layer, VHSeffect.disableChromaticAberration));

        // Reset, clear and load the menu again, so the option texts can only come from the saved
        // values.
        Engine.Reset();
        Screen.Clear();
        SceneManager.Load(1);
        Assert.True(Shown("[text] Options_info2: <90>") && Shown("[text] Options_info3: <60Hz>"));
        Assert.True(Shown("[text] OptionsExtra_info0: <LOW>") && Shown("[text] OptionsExtra_info1: <OFF>"));
        Assert.Equal(0, Debug.Errors);
    }

    [Fact]
    public void StageNavigatorPlaysAStageThenGivesTheSlotItsCheckpointBack()
    {
        // The slot's real checkpoint 40 must outlast a stage select that runs at checkpoint 10.
        Game.SaveCheckpoint(40);
        Game.Save("game_beaten", 3);
        ToMenu();
        Keys("DownArrow", "Return", "RightArrow", "RightArrow", "RightAlt", "Return", "wait 1");
        Assert.True(Shown("[text] collectorModeText: Single play"));
        Assert.Equal((5, 10, true), (Scene(), Game.GetCheckpoint(), MainMenu.collectorMode));

        SceneManager.Load(1);
        Engine.Run(1);
        // Back on the menu, slot 0's checkpoint key is 40 again, not the 10 the stage used.
        Assert.Equal(40, PlayerPrefs.GetInt("slot0_Checkpoint"));
        Assert.Equal(0, Debug.Errors);
    }

    [Fact]
    public void ShowcasePagesAndZoomsPhotosAndPlaysMovies()
    {
        Slot0("game_beaten", "ending_bleed", "ending_fall");
        ToMenu();
        Keys("DownArrow", "Return", "Return", "wait 1", "RightShift", "Return", "wait 1.5");
        Transform subject = GameObject.Find("ImageShow").transform.Find("Subject");
        // Assert.Same demands the very texture object textLoad returns for the second photo, not
        // an equal one.
        Assert.Same(GameObject.Find("PhotoData").GetComponentsInChildren<Photo_Data>()[1].textLoad(), subject.GetComponent<RawImage>().texture);
        // The zoomed photo has scale 3 and width 256/250, about 1.024.
        Assert.Equal(3f, subject.localScale.x, 3);
        Assert.Equal(256 / 250f, ((RectTransform)subject).sizeDelta.x, 3);

        Keys("Escape", "DownArrow", "Return", "DownArrow", "DownArrow", "Return", "RightShift");
        MainMenu menu = Object.FindObjectOfType<MainMenu>();
        // The third movie plays at speed 5 after RightShift.
        Assert.Same(menu.selectableMovies[2].GetComponent<Movie_Data>().movieLoad(), menu._movie.clip);
        Assert.Equal(5f, menu._movie.playbackSpeed);
        Keys("Escape");
        Assert.True(Shown("[text] Text1: FF>>"));
        // After Escape the last output line is defaultMovie, so the menu falls back to its default
        // clip.
        Assert.EndsWith("[video] defaultMovie", Screen.Last());
        Assert.Equal(0, Debug.Errors);
    }

    [Fact]
    public void ExtrasPlayTracksListEndingsShowAchievementsAndLoadTheMinigame()
    {
        Slot0("game_beaten", "ending_neutral", "ending_kia", "ach05");
        // ach06 is set only in slot 1, and its icon shows the locked texture in slot 0, so icons
        // read the current slot.
        PlayerPrefs.SetInt("slot1_ach06", 1);
        ToMenu();
        Achievement_Data[] icons = GameObject.Find("extraPanel_Achievements").GetComponentsInChildren<Achievement_Data>();
        // The title is overwritten so the display text can be matched.
        icons[5]._title[0] = "DODGING BULLETS";
        Keys("DownArrow", "Return", "DownArrow", "DownArrow", "Return", "RightArrow", "RightShift", "Escape");
        Keys("DownArrow", "Return", "DownArrow", "DownArrow", "DownArrow", "DownArrow", "DownArrow", "Return", "Escape");
        Keys("DownArrow", "DownArrow", "DownArrow", "Return", "Return");
        // Nothing shows until Return on the icon reached after five RightArrows.
        Assert.False(Shown("[text] achievementDisplay0: DODGING BULLETS"));
        Keys("RightArrow", "RightArrow", "RightArrow", "RightArrow", "RightArrow", "Return");
        Assert.True(Shown("[text] achievementDisplay0: DODGING BULLETS"));
        Assert.Equal((icons[5]._image, icons[6]._locked), (icons[5].GetComponent<RawImage>().texture, icons[6].GetComponent<RawImage>().texture));
        Keys("Escape", "UpArrow", "Return", "DownArrow", "Return", "wait 1");

        Assert.True(Shown("[sound] soundtracks1") && Shown("[text] selectableSoundtrack0: ...>>"));
        Assert.True(Shown("[text] _description: That was a good fight, but he was stronger than you."));
        // The last keys load the minigame, which the extras reach at build index 16.
        Assert.Equal(16, Scene());
        Assert.Equal(0, Debug.Errors);
    }

    [Fact]
    public void TrailerQuitsToTheMenuOrPlaysOnThroughItsQteAndChoiceToAlmostLikeDlc()
    {
        Slot0("game_beaten", "ending_fall");
        ToMenu();
        Keys("DownArrow", "Return", "DownArrow", "Return", "UpArrow", "Return", "wait 5", "Escape");
        Assert.True(Shown("[video] defaultMovie") && !SteamHas("ALMOST_LIKE_DLC"));
        // The waits cover the clips. The QTE is clicked 114.4 in and LeftArrow picks the choice,
        // and playing through awards ALMOST_LIKE_DLC.
        Keys("Return", "Return", "Return", "wait 114.4", "click QTE", "wait 170", "LeftArrow", "Return", "wait 181");
        Assert.True(Shown("[video] _startMovie") && Shown("[video] _choice1"));
        Assert.True(SteamHas("ALMOST_LIKE_DLC"));
        Assert.Equal(0, Debug.Errors);
    }

    [Fact]
    public void StatisticsChartNeedsDataThenShowsAWedgePerValue()
    {
        SceneManager.Load(1);
        PieChart_Data chart = Object.FindObjectOfType<PieChart_Data>();
        // With no values set, GetData shows the not-enough-data title.
        chart.GetData();
        Engine.Run(1.5f);
        Assert.True(Shown("[text] _title: NOT ENOUGH DATA TO DISPLAY"));

        // 3 and 1 out of 4 give wedges of 0.75 and 0.25, each fillAmount being its share.
        chart.values = new[] { 3f, 1f };
        chart.choices = new[] { "Escape", "Attack" };
        chart.GetData();
        Engine.Run(1.5f);
        Image[] wedges = GameObject.Find("MenuCANVAS/extraPanel_Statistics/PieVisual").GetComponentsInChildren<Image>();
        Assert.Equal(new[] { 0.75f, 0.25f }, wedges.Select(w => w.fillAmount));
        Assert.True(Shown("[text] Choice1: Attack"));
    }

    [Fact]
    public void EachCheckpointResumesInItsScene()
    {
        // Pairs of checkpoint and build index, mostly the ends of a range: checkpoints 0 and 4
        // both resume in index 3, 5 and 9 in 4, up to 40 and 55 in 14.
        int[,] map = { { 0, 3 }, { 4, 3 }, { 5, 4 }, { 9, 4 }, { 10, 5 }, { 11, 5 }, { 12, 6 }, { 16, 6 }, { 17, 7 }, { 19, 7 }, { 20, 8 },
            { 22, 8 }, { 23, 9 }, { 26, 9 }, { 27, 10 }, { 29, 10 }, { 30, 11 }, { 31, 12 }, { 32, 13 }, { 39, 13 }, { 40, 14 }, { 55, 14 } };
        for (int i = 0; i < map.GetLength(0); i++)
        {
            Game.currentSlot = 0;
            Game.SaveCheckpoint(map[i, 0]);
            ToMenu();
            Keys("Return");
            // Waits up to 10 for the scene to leave the menu.
            Engine.RunUntil(() => Scene() != 1, 10);
            Assert.Equal(map[i, 1], Scene());
        }
    }

    [Fact]
    public void HoldingDeleteSevenSecondsClearsThatSlotOnly()
    {
        // The same six keys go into both slots, so the deletion can be shown to touch only the
        // chosen one.
        string[] keys = { "_Checkpoint", "_killed", "_ending_true", "_regret_12", "_game_beaten", "_ach29" };
        foreach (string key in keys)
            PlayerPrefs.SetInt("slot0" + key, 1);
        foreach (string key in keys)
            PlayerPrefs.SetInt("slot1" + key, 1);
        SceneManager.Load(1);
        Engine.Run(5.5f);
        // Holding Delete through wait 5.5 is too short and slot 1 keeps its data, while wait 7
        // clears it.
        Keys("RightArrow", "wait 5.5 Delete");
        Assert.True(PlayerPrefs.HasKey("slot1_Checkpoint"));
        Keys("wait 7 Delete");
        Assert.All(keys, key => Assert.False(PlayerPrefs.HasKey("slot1" + key)));
        Assert.All(keys, key => Assert.True(PlayerPrefs.HasKey("slot0" + key)));
        Assert.Contains("[log] Data has been deleted.", Screen.Last());
    }

    [Fact]
    public void LeavingExtrasChecksTheMenuAchievements()
    {
        Slot0("game_beaten", "ending_neutral", "ending_bleed", "ending_fall", "ending_true", "ending_never");
        // Slot 0 holds ach00 to ach28.
        for (int i = 0; i < 29; i++)
            Slot0("ach" + i.ToString("00"));
        ToMenu();
        // the three photos and seven of the eight movies seen: 4 of the 14 extras left
        Keys("DownArrow", "Return", "Return", "RightShift", "RightShift", "Escape", "DownArrow", "Return");
        // Each round opens a movie, closes it and moves down one row.
        for (int i = 0; i < 7; i++)
            Keys("Return", "Escape", "DownArrow");
        Keys("Escape");
        // THANKS_FOR_PLAYING and TRUTH_BEHIND_DEVELOPMENT come with four extras unseen, and
        // ITS_NOT_THAT_SIMPLE waits for one more.
        Assert.True(SteamHas("THANKS_FOR_PLAYING") && SteamHas("TRUTH_BEHIND_DEVELOPMENT"));
        Assert.False(SteamHas("ITS_NOT_THAT_SIMPLE"));
        // a track heard: 3 left
        Keys("DownArrow", "Return", "Escape");
        Assert.True(SteamHas("ITS_NOT_THAT_SIMPLE"));
    }

    [Fact]
    public void OptionRowsAndMenuWrapAroundWhileValuesStopAtTheirEnds()
    {
        ToMenu();
        // Config. opens on Fullscreen: up twice wraps to the gamepad row, down wraps to Resolution
        Keys("DownArrow", "Return", "UpArrow", "UpArrow", "DownArrow", "LeftArrow", "LeftArrow", "LeftArrow", "DownArrow", "DownArrow", "RightArrow");
        // Three LeftArrows on Resolution stop at 1280 rather than wrapping, and RightArrow leaves
        // _volume at 10. Options_info1 never reads <OFF>, so stepping through rows changes no
        // value.
        Assert.Equal(1280, PlayerPrefs.GetInt("Screenmanager Resolution Width"));
        Assert.Equal(10, PlayerPrefs.GetInt("_volume"));
        Assert.False(Shown("[text] Options_info1: <OFF>"));
        // the menu: up from Config. past the hidden rows to Play VHS, up again wraps to Off
        Keys("Escape", "UpArrow", "UpArrow", "Return", "wait 8");
        Assert.True(Engine.QuitRequested);
    }
}
