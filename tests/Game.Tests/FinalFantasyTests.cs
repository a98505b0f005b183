/*
 * Plays the FF minigame scene through keyboard steps and checks its battles, menus and the memo
 * file that carries a run between sessions. Tests either build a memo with Memo and save it
 * through SaveSystem before loading, or start a new run from the menu. Menu loads build index 15,
 * runs through the intro and sends keys, and Mash keeps pressing Return until a condition holds.
 * The intro flag is static, so the constructor and a mid-test restart clear it by reflection
 * before Menu. Some tests call FF_Game coroutines directly to measure damage and status handling.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using FinalFantasyMinigame;
using SaveNamespace;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using Status = FinalFantasyMinigame.FF_Game.Status_Effect;

// the FF minigame (build index 15) as the host's build list holds it
public class FinalFantasyTests : GameTest
{
    /// <summary>
    /// The memo file lies in the per-test DataPath that GameTest points the game at, so its
    /// existence marks a saved memo.
    /// </summary>
    string MemoFile => Path.Combine(DataPath, "minigame_ffMemo.dat");

    public FinalFantasyTests()
    {
        NewSession();
    }

    // the intro shows once per session
    static void NewSession()
    {
        // skipIntro is private and static, so it is cleared through reflection, letting the next
        // load play the intro that Menu's Engine.Run(20) sits through.
        typeof(FF_MainMenu).GetField("skipIntro", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
    }

    static void Keys(string lines)
    {
        // Split on commas does not trim, so each entry after the first reaches Program.Step with
        // its leading space.
        foreach (string line in lines.Split(','))
            Program.Step(line);
    }

    // loads the scene, sits through the intro, then the menu keys
    static void Menu(string keys)
    {
        SceneManager.Load(15);
        Engine.Run(20);
        Keys("Return, wait 1," + keys + ", wait 7");
    }

    // confirm, again and again: attack, close the windows, stop the slot reel
    static void Mash(Func<bool> until)
    {
        // The 200-press cap ends the loop when the condition never holds, so the caller's asserts
        // fail instead of the test hanging.
        for (int i = 0; i < 200 && !until(); i++)
            Keys("Return, wait 0.5");
    }

    static SaveSystem.Minigame_FFMemoInfo Memo(int chapter, int stage)
    {
        // Three level-10 heroes of class 1 with 500 HP, 50 MP and BRAVE, one Potion and 99 enemies
        // defeated. Chapter and stage choose where a continued run picks up.
        return new SaveSystem.Minigame_FFMemoInfo
        {
            chapter = chapter, stage = stage, itemNames = new[] { "Potion" }, itemAmounts = new[] { 1 }, ach_enemiesDefeated = 99,
            saved_charData = Enumerable.Range(0, 3).Select(i => new SaveSystem.Minigame_FFMemoInfo.characterData
                { classID = 1, level = 10, nameToSave = "Hero" + i, HP = 500, MP = 50, currentStatus = new[] { Status.BRAVE } }).ToArray(),
        };
    }

    [Fact]
    public void PickedPartyWinsAndTheMemoCarriesItIntoANewRunUntilAWipeOut()
    {
        // Dimitri: the second job, and a name ending in A; then Start
        Menu("Return, wait 1.2, DownArrow, Return, wait 1.5, DownArrow, Return, wait 1.2, Escape, Return,"
            + string.Concat(Enumerable.Repeat("DownArrow,", 6)) + "Return, wait 1.2, DownArrow, RightArrow, RightArrow, Return");
        // Presses Return until the won battle has written the memo file.
        Mash(() => File.Exists(MemoFile));
        var memo = SaveSystem.Load_FFMemoData();
        // Only the first hero was edited, so the other two keep their default names and class 0.
        Assert.Equal(new[] { "DimitrA", "Ivan", "Rodion" }, memo.saved_charData.Select(c => c.nameToSave));
        Assert.Equal(new[] { 1, 0, 0 }, memo.saved_charData.Select(c => c.classID));
        // Levels and item amounts are compared with the live FF_Game state, so the memo must
        // mirror the party at save time rather than fixed numbers.
        Assert.Equal(FF_Game.main.actors.Select(a => a.level), memo.saved_charData.Select(c => c.level));
        Assert.Equal(new[] { "Potion", "Antidote" }, memo.itemNames);
        Assert.Equal(FF_Game.main.items.Select(i => i.amount), memo.itemAmounts);
        Assert.Contains(Screen, l => l.EndsWith("[text] TEXT: DimitrA is LEVEL 2! | Ivan is LEVEL 2! | Rodion is LEVEL 2! | "));
        Assert.Contains(Screen, l => l.EndsWith("[text] TEXT: Fire"));

        // a new run continues from the memo; the party only defends and falls
        Engine.Reset();
        NewSession();
        Menu("UpArrow, Return");
        Assert.Equal(memo.saved_charData.Select(c => c.level), FF_Game.main.actors.Select(a => a.level));
        // LeftControl is pressed up to 100 times, stopping as soon as no hero has HP above 0.
        for (int i = 0; i < 100 && FF_Game.main.actors.Any(a => a.HP > 0); i++)
            Keys("LeftControl, wait 0.5");
        Engine.Run(2);
        // After the party falls and two more runs of time pass, the music's pitch must sit between
        // 0.5 and 0.99.
        Assert.InRange(AudioManager.BGM.pitch, 0.5f, 0.99f);
        Keys("Return, wait 2");
        // Three loads in all: the first run, the continued run after the reset, and one more after
        // the wipe-out's Return.
        Assert.Equal(3, Screen.Count(l => l.EndsWith("== scene 15 loaded ==")));
        Assert.Equal(0, Debug.Errors);
    }

    [Fact]
    public void ContinueWithoutAMemoErrsTheCrtOptionCyclesAndExitGoesToTheMainMenu()
    {
        Menu("UpArrow, Return, RightArrow, Return, Return, Return, RightArrow, RightArrow, Return, wait 1");
        Assert.Contains(Screen, l => l.EndsWith("[sound] Audio/FF/FF_error"));
        // Each matching line is cut at ": " and its second piece is the option label, so the order
        // shows the cycle Off, #1, #2.
        Assert.Equal(new[] { "Effect Off", "Effect #1", "Effect #2" }, Screen.Where(l => l.Contains("[text] text: ")).Select(l => l.Split(": ")[1]));
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void AfterStageFourTheBossFightsAndItsFallOpensTheNextChapter()
    {
        // With stage 4 saved in chapter 0, continuing leads into the boss fight.
        SaveSystem.Save_FFMemoData(Memo(0, 4));
        // confirm again while the battle comes in
        Menu("UpArrow, Return, Return");
        // BRAVE from the memo is back on the first actor, so saved status effects carry over.
        Assert.Equal(new[] { Status.BRAVE }, FF_Game.main.actors[0].currentStatus);
        // Two waits: first until the boss win saves stage 5, then until the chapter becomes 1,
        // when the stage starts again at 1.
        Mash(() => SaveSystem.Load_FFMemoData().stage == 5);
        Mash(() => SaveSystem.Load_FFMemoData().chapter == 1);
        Assert.True(SteamHas("FF_STAGE0"));
        Assert.Equal(1, SaveSystem.Load_FFMemoData().stage);
        Assert.Equal(0, Debug.Errors);
    }

    [Fact]
    public void TheLastBossEndsTheGameWithTheHeroesJobsAndDeletesTheMemo()
    {
        SaveSystem.Save_FFMemoData(Memo(1, 5));
        Menu("UpArrow, Return");
        // Mash stops once scene 15 has been loaded a second time, after the ending sends play back
        // into it.
        Mash(() => Screen.Count(l => l.EndsWith("== scene 15 loaded ==")) == 2);
        Assert.Contains(Screen, l => l.EndsWith("[text] text1: they drank rakija and died | from alcohol poisoning"));
        Assert.Contains(Screen, l => l.EndsWith("[text] NameNum: WASTED"));
        // The memo's heroes are named Hero0 to Hero2, yet the achievements name Dimitri, Ivan and
        // Rodion. So they follow party position, and class 1 comes out as a different job for
        // each.
        Assert.True(SteamHas("FF_WIN_DIMITRI_ASSASSIN") && SteamHas("FF_WIN_IVAN_SNIPER") && SteamHas("FF_WIN_RODION_CAPTAIN"));
        Assert.True(SteamHas("FF_ENEMYSLAIN0"));
        Assert.False(File.Exists(MemoFile));
        Assert.Equal(0, Debug.Errors);
    }

    [Fact]
    public void DefendAndProtectCutAnEnemysHitAndFireHitsAWeakEnemyHarder()
    {
        Menu("UpArrow, RightArrow, RightArrow, Return");
        FF_Game game = FF_Game.main;
        FF_Game.Actor hero = game.actors[0];
        List<FF_Enemy> enemies = game.GetComponent<FF_BattleSystem>().enemyListReference;
        // Each call first sets the hero to 9999 HP so no hit can kill, then runs one enemy attack
        // and returns the HP lost.
        int Hit()
        {
            hero.HP = 9999;
            int full = hero.HP;
            game.StartCoroutine(game.Turn_Enemy(enemies[0], "ATTACK", 0));
            Engine.Run(3);
            return full - hero.HP;
        }
        // A plain hit costs 95, defending cuts it to 85, and PROTECT alone to 23. Defending is
        // cleared before PROTECT is added, so each reading shows one effect.
        Assert.Equal(95, Hit());
        hero.defending = true;
        Assert.Equal(85, Hit());
        hero.defending = false;
        hero.currentStatus.Add(Status.PROTECT);
        Assert.Equal(23, Hit());

        int Fire(int target)
        {
            enemies[target].maxHP = 1000;
            enemies[target].HP = 1000;
            // Seeding Random with 7 before each cast makes both casts roll alike, leaving the
            // target as the only difference.
            UnityEngine.Random.InitState(7);
            game.StartCoroutine(game.Turn_Actor(0, "MAGIC", target, game.GetMagicID("Fire")));
            Engine.Run(6);
            return 1000 - enemies[target].HP;
        }
        int goblin = Fire(0);
        // Enemy 2 must take 1.5 times enemy 0's fire damage, truncated to int: if the goblin loses
        // 100, enemy 2 must lose 150.
        Assert.Equal((int)(goblin * 1.5f), Fire(2));
    }

    [Fact]
    public void MultiHitsEnemySpellsAndStealsCanPickTheLastOneAndTheRouletteSkipsFallenHeroes()
    {
        Menu("UpArrow, RightArrow, RightArrow, Return");
        FF_Game game = FF_Game.main;
        List<FF_Enemy> enemies = game.GetComponent<FF_BattleSystem>().enemyListReference;
        foreach (FF_Enemy enemy in enemies)
        {
            enemy.maxHP = 1000;
            enemy.HP = 1000;
        }
        FF_Game.Ability Spell(string name, bool ally) => new FF_Game.Ability
            { Name = name, damage = -50, ally = ally, addStatus = new Status[0], clearStatus = new Status[0], element = new FF_Game.Elements[0], animationName = "Spell_" + name };
        // Added to the game's magic list so GetMagicID can find them by name.
        game.magics.AddRange(new[] { Spell("!4-attack", false), Spell("!roulette", false) });

        // Three casts aimed at enemy 0, and enemy 2's lost HP shows the hits can reach the last
        // enemy.
        for (int i = 0; i < 3; i++)
        {
            game.StartCoroutine(game.Turn_Actor(0, "MAGIC", 0, game.GetMagicID("!4-attack")));
            Engine.Run(15);
        }
        Assert.True(enemies[2].HP < 1000);

        // a goblin with two spells heals the last goblin
        enemies[0].magics = new[] { Spell("Bolt", true), Spell("Mend", false) };
        enemies[2].HP = 500;
        // Six enemy turns give the pick among its two spells room to choose Mend at least once,
        // and one heal above 500 HP is enough.
        for (int i = 0; i < 6; i++)
        {
            game.StartCoroutine(game.Turn_Enemy(enemies[0], "MAGIC", 2));
            Engine.Run(4);
        }
        Assert.Contains(Screen, l => l.EndsWith("[text] TEXT: Goblin casts Mend"));
        Assert.True(enemies[2].HP > 500);

        // Up to eight tries, refilling the enemy's steal list each time, until the Antidote, the
        // list's last item, is stolen.
        for (int i = 0; i < 8 && !Screen.Any(l => l.EndsWith("Stole Antidote!!!")); i++)
        {
            enemies[0].stealItems = new List<string> { "Potion", "Antidote" };
            game.StartCoroutine(game.Turn_Actor(2, "MAGIC", 0, game.GetMagicID("!steal")));
            Keys("wait 2, Return, wait 2");
        }
        Assert.Contains(Screen, l => l.EndsWith("[text] TEXT: Stole Antidote!!!"));

        // With heroes 1 and 2 at 0 HP, the roulette has only hero 0 left, and the test passes when
        // no error is logged.
        game.actors[1].HP = game.actors[2].HP = 0;
        game.StartCoroutine(game.Turn_Actor(0, "MAGIC", 0, game.GetMagicID("!roulette")));
        Engine.Run(20);
        Assert.Equal(0, Debug.Errors);
    }

    [Fact]
    public void ProtectWearsOffAfterFiveTurns()
    {
        // A bare Actor with no scene loaded, so only Check_Status calls advance its turn count.
        var hero = new FF_Game.Actor { currentStatus = new List<Status> { Status.PROTECT, Status.SILENCE } };
        for (int turn = 0; turn < 5; turn++)
            hero.Check_Status();
        Assert.Contains(Status.PROTECT, hero.currentStatus);
        hero.Check_Status();
        Assert.Equal(new[] { Status.SILENCE }, hero.currentStatus);
    }

    [Fact]
    public void ALevelUpLearnsTheJobsSpellOnce()
    {
        var hero = new FF_Game.Actor { abilitiesToLearn = new[] { new FF_Game.Actor.AbilityLearn { spellName = "Fire", levelNeeded = 2 } } };
        var learned = new List<string>();
        // Below level 2 nothing is learned. After reaching it, the second call adds nothing, so a
        // repeated LearnMagic keeps the spell once in both lists.
        hero.LearnMagic(ref learned);
        Assert.Empty(hero.MagicList);
        hero.level = 2;
        hero.LearnMagic(ref learned);
        hero.LearnMagic(ref learned);
        Assert.Equal(new[] { "Fire" }, learned);
        Assert.Equal(new[] { "Fire" }, hero.MagicList);
    }

    [Fact]
    public void MixingPotionAndAntidoteMakesTheRecipesElixirAndCountsForTheAlchemist()
    {
        // Dimitri as Assassin knows !mix: Magic, !mix, Potion, Antidote, the whole party; the others defend
        Menu("Return, wait 1.2, DownArrow, Return, wait 1.5, UpArrow, RightArrow, RightArrow, Return");
        // ach_mix starts at 29, so this one mix reaches the FF_ALCHEMIST count, after which the
        // counter is back at 0.
        FF_Game.main.ach_mix = 29;
        Keys("DownArrow, Return, Return, Return, RightArrow, Return, Return, wait 0.5, LeftControl, wait 0.5, LeftControl, wait 5");
        Assert.Contains(Screen, l => l.EndsWith("[text] TEXT: Dimitri used Elixir"));
        Assert.Equal(new[] { 2, 1 }, FF_Game.main.items.Select(i => i.amount));
        Assert.True(SteamHas("FF_ALCHEMIST"));
        Assert.Equal(0, FF_Game.main.ach_mix);
    }

    [Fact]
    public void ABossRayTurnsTheShortWayRound()
    {
        SceneManager.Load(15);
        // The ray starts at -10 degrees, read back as 350. Turning to 0 the short way passes near
        // 355 halfway, rather than sweeping back through 180.
        RectTransform ray = (RectTransform)new GameObject("ray0").transform;
        ray.rotation = Quaternion.Euler(0, 0, -10);
        FF_Game.main.StartCoroutine(UIExtensions.RotateTo(ray, Vector3.zero, 1f));
        Engine.Run(0.5f);
        Assert.InRange(ray.eulerAngles.z, 354f, 356f);
    }

    [Fact]
    public void TheMemoRoundTripsThroughItsFile()
    {
        Assert.False(SaveSystem.Load_FFMemoData().isLoaded);
        SaveSystem.Save_FFMemoData(Memo(1, 3));
        SaveSystem.Minigame_FFMemoInfo memo = SaveSystem.Load_FFMemoData();
        Assert.True(memo.isLoaded);
        Assert.Equal((1, 3, 99), (memo.chapter, memo.stage, memo.ach_enemiesDefeated));
        // Hero fields are compared as tuples, checking only the first status of each.
        Assert.Equal(Memo(1, 3).saved_charData.Select(c => (c.classID, c.level, c.nameToSave, c.HP, c.MP, c.currentStatus[0])),
            memo.saved_charData.Select(c => (c.classID, c.level, c.nameToSave, c.HP, c.MP, c.currentStatus[0])));
        Assert.Equal(("Potion", 1), (memo.itemNames.Single(), memo.itemAmounts.Single()));
        // A torn file makes loading report isLoaded false instead of throwing.
        File.WriteAllText(MemoFile, "{ torn");
        Assert.False(SaveSystem.Load_FFMemoData().isLoaded);
        SaveSystem.Delete_FFMemoData();
        Assert.False(File.Exists(MemoFile));
    }
}
