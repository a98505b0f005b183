/*
 * Drives the credits scene (build index 2) from saved run data and checks the results screen. The
 * checks cover time, kills and ending text, the decision pictures and texts, the DODGING_BULLETS
 * award, and what leaving does to the slot. ShowResults seeds the slot, loads the scene, runs past
 * the roll, clicks _buttonTest and runs again, so each test starts on the results.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class CreditsTests : GameTest
{
    // a run ended "For honor" after 1:42:05, with two choices made; the credits roll, then the results
    void ShowResults(int killed)
    {
        // Language 1 picks the second entry of Game.ending, which is why Za honor is expected
        // below.
        PlayerPrefs.SetInt("__Language", 1);
        Game.Save("hour", 1);
        Game.Save("minutes", 42);
        Game.Save("seconds", 5);
        Game.Save("killed", killed);
        Game.Save("choice01_attack", 1);
        Game.Save("choice04_knockout", 1);
        Game.ending = new[] { "For honor", "Za honor" };
        SceneManager.Load(2);
        Engine.Run(7);
        Program.Step("click _buttonTest");
        Engine.Run(7);
    }

    bool Shown(string line)
    {
        // Screen holds every output line, and matching on the end lets any prefix before the
        // [text] tag pass.
        return Screen.Exists(l => l.EndsWith("[text] " + line));
    }

    static string Picture(int decision)
    {
        Sprite sprite = GameObject.Find("_resultImages" + decision).GetComponent<Image>().sprite;
        // Returns null when the decision's Image has no sprite, as decision 1 does for this run.
        return sprite == null ? null : sprite.name;
    }

    [Fact]
    public void CreditsFadeIntoTheRunsResults()
    {
        ShowResults(2);
        // Hours, minutes and seconds are each padded to two digits, so 1, 42 and 5 show as
        // 01:42:05, and 2 kills as 02.
        Assert.True(Shown("TotalTime_Value: 01:42:05"));
        Assert.True(Shown("TimesKilled_Value: 02"));
        Assert.True(Shown("Ending_Value: Za honor"));
        Assert.Equal("_imagesForDecisions0", Picture(0));
        Assert.Null(Picture(1));
        Assert.Equal("_imagesForDecisions7", Picture(3));
        Assert.Equal("_imagesForDecisions16", Picture(8));
        // Two kills rule out DODGING_BULLETS, and the next test shows that zero earns it.
        Assert.False(SteamHas("DODGING_BULLETS"));
        Assert.Equal(0, Debug.Errors);
    }

    [Fact]
    public void NeverKilledEarnsDodgingBullets()
    {
        ShowResults(0);
        Assert.True(Shown("TimesKilled_Value: 00"));
        Assert.True(SteamHas("DODGING_BULLETS"));
    }

    [Fact]
    public void ResultsPageAndShowThePickedDecision()
    {
        ShowResults(2);
        Program.Step("RightArrow");
        Assert.True(Shown("ResultText: BRAK DANYCH"));
        Program.Step("LeftArrow");
        Assert.True(Shown("ResultText: Chciałeś i spróbowałeś zabić śpiącego strażnika."));
        Program.Step("RightShift");
        Program.Step("RightArrow");
        Program.Step("LeftArrow");
        Assert.True(Shown("ResultText: Ogłuszyłeś strażnika, który patrolował teren."));
        Program.Step("click ArrowRight");
        Program.Step("click _resultImages8");
        Engine.Run(1);
        Assert.True(Shown("ResultText: Zostawiłeś Rodiona na śmierć. Zabiłeś Ivana, ale oni pociągnęli za spust."));
        // The third argument makes xUnit compare to three decimal places.
        Assert.Equal(-24f, GameObject.Find("_resultHolder").transform.localPosition.x, 3);
        Assert.Equal(0, Debug.Errors);
    }

    [Fact]
    public void LeavingClearsTheRunAndCountsItBeaten()
    {
        // game_beaten starts at 1, so the 2 asserted after leaving shows that leaving adds one to
        // it.
        Game.Save("game_beaten", 1);
        ShowResults(2);
        Program.Step("click _buttonTest2");
        Engine.Run(4);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(2, PlayerPrefs.GetInt("slot0_game_beaten"));
        // The checkpoint key must exist and hold 0, not merely be missing, while the choice and
        // kill keys are removed.
        Assert.True(PlayerPrefs.HasKey("slot0_Checkpoint") && PlayerPrefs.GetInt("slot0_Checkpoint") == 0);
        Assert.False(PlayerPrefs.HasKey("slot0_choice01_attack"));
        Assert.False(PlayerPrefs.HasKey("slot0_killed"));
        Assert.Equal(0, Debug.Errors);
    }

    [Fact]
    public void StageSelectRunGoesStraightBackToTheMenu()
    {
        // With skipEnding set, one Engine.Run brings back the menu at index 1, clears the choice,
        // never writes game_beaten and shows no results text.
        MainMenu.skipEnding = true;
        Game.Save("choice01_attack", 1);
        SceneManager.Load(2);
        Engine.Run(1);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.False(PlayerPrefs.HasKey("slot0_choice01_attack"));
        Assert.False(PlayerPrefs.HasKey("slot0_game_beaten"));
        Assert.DoesNotContain(Screen, l => l.Contains("TotalTime"));
    }
}
