/*
 * Plays the point-and-click scenes with scripted mouse and key steps. Each test saves a checkpoint
 * and loads its scene through Play, lets it run, then uses Slot on hotspots and checks the videos,
 * checkpoints, scene changes and achievements that follow. Slot works out the mouse movement from
 * wherever the cursor is, so consecutive calls build on the cursor's last spot.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

// the point-and-click scenes, played with the virtual cursor over the hotspots the build list lays out
public class InteractiveTests : GameTest
{
    // the mouse takes the cursor onto the build list's hotspot slot s (2 rows of 4), then the key is pressed;
    // the cursor moves 5 pixels a unit of mouse movement, times the screen's aspect ratio (CursorTest.cs)
    static void Slot(int s, string key = "Mouse0")
    {
        // Hotspot s sits at x = -324 + 216·(s % 4), y = 108 - 216·(s / 4), so slot 5 is at (-108,
        // -108).
        Vector2 at = CursorTest.cursor.anchoredPosition;
        float speed = 5f * UnityEngine.Screen.width / UnityEngine.Screen.height;
        // The gap divided by speed gives mouse units. At 16:9 speed is about 8.89, so a 216-pixel
        // gap needs about 24.3.
        Input.MoveMouse((-324 + 216 * (s % 4) - at.x) / speed, (108 - 216 * (s / 4) - at.y) / speed);
        // A short run lets the cursor settle on the spot before the key goes down.
        Engine.Run(0.1f);
        Program.Step(key);
    }

    // fast-forwards the tape's clip to its end
    static void FastForward()
    {
        Engine.Run(0.5f);
        Program.Step("RightShift");
        Program.Step("RightShift");
        // The 25-unit run must cover what is left of the clip.
        Engine.Run(25);
    }

    static float Alpha(string place)
    {
        return GameObject.Find("InteractiveScene/" + place).GetComponent<CanvasGroup>().alpha;
    }

    [Fact]
    public void Scene2CameraPickupEndsTheSearch()
    {
        Play(4, 8);
        Engine.Run(3);
        // One step string can chain a wait and several keys.
        Program.Step("wait 0.4 LeftArrow UpArrow");
        Program.Step("Return");
        Engine.Run(1);
        Slot(2);
        Engine.Run(6);
        Assert.Contains(Screen, l => l.EndsWith("[video] _endingMovie"));
        // Picking up the camera moves the slot to checkpoint 9. The long run then lets the ending
        // movie finish and load build index 5.
        Assert.Equal(9, Game.GetCheckpoint());
        Engine.Run(185);
        Assert.Equal(5, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(0, Debug.Errors);
    }

    [Fact]
    public void Scene3GunWorksOnlyWithTheSafetyRightAndLoaded()
    {
        Play(5, 10);
        Engine.Run(3);
        FastForward();
        Slot(1);
        FastForward();
        Slot(1);
        FastForward();
        Assert.Contains(Screen, l => l.EndsWith("[video] _gunNotWorking"));
        // safety is private and its state here is not fixed by the steps above, so it is read by
        // reflection. When true, one extra slot 0 click and clip bring it to the state the later
        // steps assume.
        if ((bool)typeof(Scene3).GetField("safety", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Object.FindObjectOfType<Scene3>()))
        {
            Slot(0);
            FastForward();
        }
        Slot(1);
        FastForward();
        Slot(0);
        FastForward();
        Slot(1);
        FastForward();
        Assert.Equal(2, Screen.FindAll(l => l.EndsWith("[video] _gunNotWorking")).Count);
        Slot(0);
        FastForward();
        Slot(1);
        FastForward();
        Slot(1);
        FastForward();
        Assert.Contains(Screen, l => l.EndsWith("[video] _gunReady"));
        // With the gun ready, the checkpoint moves from 10 to 11.
        Assert.Equal(11, Game.GetCheckpoint());
        Assert.Equal(0, Debug.Errors);
    }

    [Theory]
    [InlineData(false, 6)]
    [InlineData(true, 1)]
    public void Scene3BinocularsThenHelicopterLeadToTheEscape(bool singlePlay, int next)
    {
        MainMenu.collectorMode = singlePlay;
        Play(5, 11);
        Engine.Run(4);
        Slot(1);
        Engine.Run(1);
        Assert.Equal(1, Alpha("place0"));
        Slot(0);
        Engine.Run(6);
        Slot(1);
        Engine.Run(1);
        Assert.Equal(1, Alpha("place1"));
        // Mouse1, the right button, backs out of place1 before the helicopter steps.
        Program.Step("Mouse1");
        Engine.Run(1);
        Slot(1);
        Engine.Run(1);
        Slot(0);
        Engine.Run(1);
        Slot(1);
        Engine.Run(3);
        // collectorMode is static, so it is cleared before the asserts, and a failing assert
        // cannot leave it on for later tests.
        MainMenu.collectorMode = false;
        Assert.True(SteamHas("THE_WAR_HAS_BEGUN"));
        // Single play returns to the menu at index 1, while the normal run goes on to index 6.
        Assert.Equal(next, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(0, Debug.Errors);
    }

    [Fact]
    public void Scene8HidingTheBodiesLeadsOnToCheckpoint29()
    {
        Play(10, 28);
        Engine.Run(5);
        // Slot takes any key, so here Return is pressed over hotspot 0 instead of a click.
        Slot(0, "Return");
        Engine.Run(6);
        Assert.Contains(Screen, l => l.EndsWith("I've wasted a lot of time by hiding those bodies. I should've just buried them."));
        Assert.Equal(29, Game.GetCheckpoint());
        Assert.Contains(Screen, l => l.EndsWith("[video] _endingMovie"));
        Assert.False(Game.allowedPause);
        Assert.Equal(0, Debug.Errors);
    }

    [Theory]
    [InlineData("choice07_ammo", 6)]
    [InlineData("choice07_supply", 4)]
    public void Scene11GoesOnWhenEnoughItemsArePickedUp(string choice, int items)
    {
        // The saved choice07 answer sets how many items the scene needs: 6 for ammo, 4 for supply.
        Game.Save(choice, 1);
        Play(13, 32);
        Engine.Run(9);
        // Every item but the last is picked, and the checkpoint must still be 32, so one missing
        // item holds the scene back.
        for (int i = 0; i < items - 1; i++)
            Slot(i);
        Engine.Run(5);
        Assert.Equal(32, Game.GetCheckpoint());
        Slot(items - 1);
        Engine.Run(5);
        Assert.Equal(items, Object.FindObjectOfType<Scene11>()._items);
        Assert.Equal(33, Game.GetCheckpoint());
        Assert.Contains(Screen, l => l.EndsWith("[video] _primaryMovieData"));
        Assert.Equal(0, Debug.Errors);
    }

    [Fact]
    public void GoToMovesToAPlaceAndBackoutReturns()
    {
        // Cleared so the scene shows its right-mouse-button hint on the first move.
        Game.notifiedBackwardsTravel = false;
        Play(4, 8);
        Engine.Run(3);
        Slot(1);
        Engine.Run(1);
        Assert.Equal((0f, 1f), (Alpha("place0"), Alpha("place1")));
        Assert.Contains(Screen, l => l.EndsWith("You can travel back by using RIGHT MOUSE BUTTON"));
        // LeftAlt backs out to place0 here.
        Program.Step("LeftAlt");
        Engine.Run(1);
        Assert.Equal((1f, 0f), (Alpha("place0"), Alpha("place1")));
        // the cursor high up pans the place down as far as the 16:9 screen lets it
        Input.MoveMouse(0, 50);
        Engine.Run(3);
        Assert.Equal(-0.75f, GameObject.Find("InteractiveScene/place0").transform.localPosition.y);
        Assert.Equal(0, Debug.Errors);
    }

    [Fact]
    public void ExamineCyclesItsLinesInTheChosenLanguage()
    {
        PlayerPrefs.SetInt("__Language", 1);
        Play(4, 8);
        Engine.Run(3);
        // Each round clicks hotspot 0 twice and checks the newest line. The lines cycle, coming
        // back to the first on the third round.
        foreach (string line in new[] { "To examine.", "Tylko examine, nic więcej.", "To examine." })
        {
            Slot(0);
            Slot(0);
            Assert.EndsWith("_text: " + line, Screen[Screen.Count - 1]);
            Engine.Run(5);
        }
        Assert.Equal(0, Debug.Errors);
    }

    [Fact]
    public void AliensCountTowardsInvasion()
    {
        // _aliens starts at 10, and two clicks on hotspot 6 plus one on 7 add only 2. So a
        // repeated click on the same alien does not count, and 12 meets INVASION's count.
        Game.Save("_aliens", 10);
        Play(4, 8);
        Engine.Run(3);
        Slot(6);
        Slot(6);
        Slot(7);
        Assert.Equal(12, Game.GetSave("_aliens"));
        Assert.True(SteamHas("INVASION"));
        Assert.Equal(0, Debug.Errors);
    }
}
