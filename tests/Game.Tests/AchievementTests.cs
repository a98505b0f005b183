/*
 * Checks AchievementManager.AchievementUnlock against PlayerPrefs and the Steam stats. A story
 * achievement is written under the current slot's key and also set on Steam. A minigame one goes
 * to Steam alone. Counted achievements reach Steam only once their count is met.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static AchievementManager;

public class AchievementTests : GameTest
{
    [Fact]
    public void StoryAchievementIsKeptPerSlotAndReachesSteam()
    {
        // Slot 2 gives keys the slot2_ prefix, and the slot0 check below shows nothing lands in
        // the slot GameTest selects by default.
        Game.currentSlot = 2;
        AchievementUnlock(Achievement.ON_THE_LOOSE);
        // Achievement keys take the form slot<n>_ach plus two digits, here ach10 for ON_THE_LOOSE.
        Assert.Equal(1, PlayerPrefs.GetInt("slot2_ach10"));
        Assert.False(PlayerPrefs.HasKey("slot0_ach10"));
        Assert.True(SteamHas("ON_THE_LOOSE"));
    }

    [Fact]
    public void MinigameAchievementReachesSteamOnly()
    {
        AchievementUnlock(Achievement.FF_ALCHEMIST);
        Assert.True(SteamHas("FF_ALCHEMIST"));
        Assert.False(PlayerPrefs.HasKey("slot0_ach" + (int)Achievement.FF_ALCHEMIST));
    }

    [Fact]
    public void CountedAchievementsNeedTheirCount()
    {
        // Eleven calls fall one short, so INVASION reaches Steam on the twelfth call, after which
        // slot0_ach07 holds 1.
        for (int i = 0; i < 11; i++)
            AchievementUnlock(Achievement.INVASION);
        Assert.False(SteamHas("INVASION"));
        AchievementUnlock(Achievement.INVASION);
        Assert.True(SteamHas("INVASION"));
        Assert.Equal(1, PlayerPrefs.GetInt("slot0_ach07"));

        // With false as the second argument, three calls are needed before the knife achievement
        // reaches Steam.
        AchievementUnlock(Achievement.NOT_THE_SHARPEST_KNIFE_IN_THE_DRAWER, false);
        AchievementUnlock(Achievement.NOT_THE_SHARPEST_KNIFE_IN_THE_DRAWER, false);
        Assert.False(SteamHas("NOT_THE_SHARPEST_KNIFE_IN_THE_DRAWER"));
        AchievementUnlock(Achievement.NOT_THE_SHARPEST_KNIFE_IN_THE_DRAWER, false);
        Assert.True(SteamHas("NOT_THE_SHARPEST_KNIFE_IN_THE_DRAWER"));
    }

    [Fact]
    public void ADeletedSlotCountsItsQteFailsAfresh()
    {
        AchievementUnlock(Achievement.NOT_THE_SHARPEST_KNIFE_IN_THE_DRAWER, false);
        AchievementUnlock(Achievement.NOT_THE_SHARPEST_KNIFE_IN_THE_DRAWER, false);
        // Deleting the choice data resets the slot's count, so the third call counts as the first
        // after the reset and Steam stays unset.
        Game.DeleteChoiceData();
        AchievementUnlock(Achievement.NOT_THE_SHARPEST_KNIFE_IN_THE_DRAWER, false);
        Assert.False(SteamHas("NOT_THE_SHARPEST_KNIFE_IN_THE_DRAWER"));
    }

    [Fact]
    public void SurvivalInstinctsNeedsTheRegretOfScenes8And11And12()
    {
        // Scenes 8, 11 and 8 hold only two distinct scenes, so the repeat of 8 adds nothing, and
        // the unlock lands once 12 joins them.
        foreach (int scene in new[] { 8, 11, 8 })
        {
            SceneManager.Load(scene);
            AchievementUnlock(Achievement.SURVIVAL_INSTINCTS, false);
        }
        Assert.False(SteamHas("SURVIVAL_INSTINCTS"));
        SceneManager.Load(12);
        AchievementUnlock(Achievement.SURVIVAL_INSTINCTS, false);
        Assert.True(SteamHas("SURVIVAL_INSTINCTS"));
    }
}
