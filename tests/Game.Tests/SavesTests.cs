/*
 * Checks the slot saves on the static Game class and the memo file of SaveSystem. The timer,
 * checkpoint and choice tests write through Game, then switch currentSlot and read back, so each
 * slot must keep its values apart. The memo tests go through minigame_ffMemo.dat under DataPath.
 */
using System.IO;
using SaveNamespace;
using UnityEngine;
using Xunit;

public class SavesTests : GameTest
{
    [Fact]
    public void TimerCarriesSecondsIntoMinutesAndHours()
    {
        Game.seconds = 59;
        Game.minutes = 59;
        Game.hour = 1;
        // One call adds a second: 59 s becomes 0 and carries a minute, and 59 min becomes 0 and
        // carries an hour, so 1:59:59 turns into 2:00:00.
        Game.TimerAdd();
        Assert.Equal((0, 0, 2), (Game.seconds, Game.minutes, Game.hour));
    }

    [Fact]
    public void SlotsKeepTheirOwnCheckpointTimerAndChoices()
    {
        Game.currentSlot = 1;
        Game.SaveCheckpoint(12);
        Game.seconds = 5; Game.minutes = 4; Game.hour = 0;
        Game.TimerSave();
        Game.Save("choice03_accept", 1);
        Game.Save("killed", 2);
        Game.currentSlot = 2;
        Game.SaveCheckpoint(40);
        Game.Save("choice03_accept", 1);

        Game.currentSlot = 1;
        // Zeroing the live timer first proves that the 5 s and 4 min after TimerGet come from slot
        // 1's TimerSave and not from leftover state.
        Game.seconds = Game.minutes = 0;
        Game.TimerGet();
        Assert.Equal((5, 4, 12), (Game.seconds, Game.minutes, Game.GetCheckpoint()));

        // Clearing slot 1 must empty its checkpoint, choices and saved seconds, while slot 2 keeps
        // checkpoint 40 and its own choice.
        Game.DeleteChoiceData();
        Assert.False(Game.HasCheckpoint());
        Assert.Equal(0, Game.GetSave("choice03_accept") + Game.GetSave("killed") + Game.GetSave("seconds"));
        Game.currentSlot = 2;
        Assert.Equal(40, Game.GetCheckpoint());
        Assert.Equal(1, Game.GetSave("choice03_accept"));
    }

    [Fact]
    public void MemoIsWrittenLoadedAndDeleted()
    {
        Assert.False(SaveSystem.Load_FFMemoData().isLoaded);
        var memo = new SaveSystem.Minigame_FFMemoInfo { chapter = 2, stage = 3, itemNames = new[] { "Potion" }, itemAmounts = new[] { 4 } };
        memo.saved_charData = new SaveSystem.Minigame_FFMemoInfo.characterData[] { new SaveSystem.Minigame_FFMemoInfo.characterData { level = 7, nameToSave = "Ivan" } };
        SaveSystem.Save_FFMemoData(memo);

        var loaded = SaveSystem.Load_FFMemoData();
        Assert.True(loaded.isLoaded);
        Assert.Equal((2, 3, "Potion", 4), (loaded.chapter, loaded.stage, loaded.itemNames[0], loaded.itemAmounts[0]));
        Assert.Equal((7, "Ivan"), (loaded.saved_charData[0].level, loaded.saved_charData[0].nameToSave));

        SaveSystem.Delete_FFMemoData();
        Assert.False(File.Exists(Path.Combine(DataPath, "minigame_ffMemo.dat")));
        Assert.False(SaveSystem.Load_FFMemoData().isLoaded);
    }

    [Fact]
    public void MemoThatIsNotJsonGivesAFreshOne()
    {
        // Content that is not JSON must not throw; the load falls back to a default memo with
        // isLoaded false and chapter 0.
        File.WriteAllText(Path.Combine(DataPath, "minigame_ffMemo.dat"), "not json {");
        var memo = SaveSystem.Load_FFMemoData();
        Assert.False(memo.isLoaded);
        Assert.Equal(0, memo.chapter);
    }
}
