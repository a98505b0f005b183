/*
 * Plays story scenes with simulated keys and checks tape controls, pausing, rewinds, quick-time
 * events, choices and endings. Until and Choose block until lines appear in Screen, so each test
 * moves on only once the game has shown the expected text, then reads saved values, achievements
 * and the error count.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

public class StoryTests : GameTest
{
    static int ActiveScene => SceneManager.GetActiveScene().buildIndex;

    /// <summary>
    /// Runs the engine until a Screen line contains words or the time limit passes, then asserts,
    /// so a timeout fails here with the missing text.
    /// </summary>
    void Until(string words, float seconds = 400)
    {
        Engine.RunUntil(() => Screen.Any(l => l.Contains(words)), seconds);
        Assert.Contains(Screen, l => l.Contains(words));
    }

    /// <summary>
    /// Waits for the decision prompt, then presses the given arrow and Return to confirm that
    /// option.
    /// </summary>
    void Choose(string arrow)
    {
        Until("DecisionMakingTime");
        Program.Step(arrow);
        Program.Step("Return");
    }

    [Fact]
    public void TapePausesPlaysAndFastForwardsTwoSteps()
    {
        Play(3, 1);
        Engine.Run(2);
        // Space toggles the tape between time scale 0 and play, and each RightShift steps the
        // fast-forward, first to 5 and then to 10.
        Program.Step("Space");
        Assert.Equal(0, Time.timeScale);
        Assert.EndsWith("VHS_state: PAUSE =", Screen.Last());
        Program.Step("Space");
        Assert.Contains(Screen, l => l.EndsWith("VHS_state: PLAY >"));
        Program.Step("RightShift");
        Assert.Equal(5, Time.timeScale);
        Program.Step("RightShift");
        Assert.Equal(10, Time.timeScale);
        Assert.Equal(0, Debug.Errors);
    }

    [Fact]
    public void RewindReplaysTheLastCheckpoint()
    {
        Play(3, 1);
        Engine.Run(2);
        Program.Step("LeftShift");
        Engine.Run(2);
        // The rewind plays the checkpoint's movie a second time, so its audio line appears twice
        // and the checkpoint stays at 1.
        Assert.Equal(2, Screen.Count(l => l.EndsWith("[video] _thirdMovieAudio")));
        Assert.Equal(1, Game.GetCheckpoint());
    }

    [Fact]
    public void AMinutePausedIsAToiletBreakAndLosingFocusPauses()
    {
        Play(3, 1);
        Engine.Run(2);
        Engine.SetFocus(false);
        Assert.Equal(0, Time.timeScale);
        // 63 s of running covers the paused minute with some slack before the achievement is
        // checked.
        Engine.Run(63);
        Assert.True(SteamHas("TOILET_BREAK"));
    }

    [Fact]
    public void TheTapeResumesWhenTheFocusComesBack()
    {
        Play(6, 13);
        Engine.Run(2);
        Engine.SetFocus(false);
        Engine.SetFocus(true);
        // Space after focus returns must get the story going again far enough to reach the
        // decision.
        Program.Step("Space");
        Until("DecisionMakingTime");
    }

    [Fact]
    public void PauseMenuShowsTheAliensAndGoesToTheMainMenu()
    {
        // Three saved aliens show as 03x in the pause menu; two UpArrow presses and Return then
        // pick the entry that loads scene 1.
        Game.Save("_aliens", 3);
        Play(3, 1);
        Engine.Run(2);
        Program.Step("Space");
        Program.Step("Escape");
        Assert.Contains(Screen, l => l.EndsWith("AlienCounter: 03x"));
        Engine.Run(1);
        Program.Step("UpArrow");
        Program.Step("UpArrow");
        Program.Step("Return");
        Engine.Run(1);
        Assert.Equal(1, ActiveScene);
    }

    [Fact]
    public void Scene1PlaysFromANewSlotIntoScene2()
    {
        // Loading scene 3 directly, not through Play, starts from a new slot and must earn the
        // welcome achievement.
        SceneManager.Load(3);
        Until("to rewind!");
        Assert.Contains(Screen, l => l.Contains("achievement WELCOME_TO_YUGOSLAVIA"));
        Engine.Run(9);
        Program.Step("LeftShift");
        Until("QTE_Up");
        Program.Step("UpArrow");
        Choose("LeftArrow");
        // The left option stores choice01_escape and moves the checkpoint to 2; the slot's saved
        // minutes already count at least 7.
        Assert.Equal((1, 2), (Game.GetSave("choice01_escape"), Game.GetCheckpoint()));
        Assert.True(Game.GetSave("minutes") >= 7);
        Until("QTE_Right");
        Program.Step("RightArrow");
        Engine.RunUntil(() => ActiveScene == 4, 200);
        Assert.Equal(4, ActiveScene);
        Assert.Equal(0, Debug.Errors);
    }

    [Fact]
    public void AnotherKeyLosesTheQte()
    {
        Play(3, 1);
        Until("QTE_Up");
        // Any key other than the shown arrow fails the event: killed is saved as 1 and the losing
        // video plays.
        Program.Step("DownArrow");
        Until("Rewind and try again.");
        Assert.Equal(1, Game.GetSave("killed"));
        Assert.Contains(Screen, l => l.EndsWith("[video] _thirdMovieAudio_Lose"));
    }

    [Fact]
    public void DecliningTheUltimatumEndsInTheCredits()
    {
        Play(6, 13);
        Choose("RightArrow");
        Engine.RunUntil(() => ActiveScene == 2, 400);
        Assert.Equal(2, ActiveScene);
        Assert.Equal((1, 1), (Game.GetSave("choice03_decline"), Game.GetSave("ending_never")));
        Assert.True(SteamHas("REJECTING_THE_OFFER"));
    }

    [Fact]
    public void SavingRodionEndsInTheFinalSacrifice()
    {
        Play(14, 43);
        Choose("LeftArrow");
        Until("QTE_Down");
        Program.Step("DownArrow");
        Engine.RunUntil(() => ActiveScene == 2, 800);
        Assert.Equal(2, ActiveScene);
        Assert.Equal(1, Game.GetSave("ending_finalsacrifice"));
        Assert.Equal(0, Debug.Errors);
    }

    [Fact]
    public void SinglePlayReturnsToTheMenuAtTheSceneEnd()
    {
        // collectorMode is static, so the finally block resets it even when an assertion fails,
        // keeping it out of later tests.
        MainMenu.collectorMode = true;
        try
        {
            Play(3, 4);
            Engine.RunUntil(() => ActiveScene != 3, 200);
            Assert.Equal(1, ActiveScene);
        }
        finally
        {
            MainMenu.collectorMode = false;
        }
    }

    [Fact]
    public void HiddenButtonClickedWhilePausedGivesItsAchievement()
    {
        Play(8, 21);
        Choose("LeftArrow");
        Until("_choiceLEFT2");
        Engine.Run(2);
        // Pausing with Space and then pressing Return clicks the hidden button, which must award
        // its achievement.
        Program.Step("Space");
        Program.Step("Return");
        Assert.True(SteamHas("I_TOLD_YOU_TO_BE_OUTSIDE_THE_FRAME"));
    }
}
