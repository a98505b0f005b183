/*
 * Drives the game from boot and from scene loads with simulated keys, then checks the stored menu
 * language, the input singleton and a story scene started from a slot.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void BootToMenuSavesTheLanguage()
    {
        SceneManager.Load(0);
        Engine.Run(5);
        // RightArrow then Return picks the language whose tutorial uses _img_polish and which is
        // stored as __Language 1.
        Program.Step("RightArrow");
        Program.Step("Return");
        Engine.Run(2);
        Tutorial tutorial = Object.FindObjectOfType<Tutorial>();
        Assert.Same(tutorial._img_polish[0], tutorial._imgObject.texture);
        // Five Return presses, each after 2 s, page through the tutorial slides before the menu
        // scene, build index 1, loads.
        for (int slide = 0; slide < 5; slide++)
        {
            Engine.Run(2);
            Program.Step("Return");
        }
        Engine.Run(3);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(1, PlayerPrefs.GetInt("__Language"));
        Assert.Contains(Screen, l => l.EndsWith("[text] _textLoading: Wczytywanie..."));
    }

    [Fact]
    public void InputKeepsItsActionsWhenTheSceneHoldsAnInControlManager()
    {
        new GameObject("InControl", typeof(InControl.InControlManager));
        Assert.Same(InputOperator.Input, InputOperator.Input);
    }

    [Fact]
    public void StorySceneRunsTheSlotsSavedCheckpoint()
    {
        Game.currentSlot = 1;
        Play(3, 1);
        Engine.Run(43);
        Assert.Contains(Screen, l => l.EndsWith("[video] _thirdMovieAudio"));
        Assert.Contains(Screen, l => l.EndsWith("[image] QTE_Up"));
        Assert.Equal(0, Debug.Errors);
    }
}
