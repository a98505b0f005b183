using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FinalFantasyMinigame;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Status = FinalFantasyMinigame.FF_Game.Status_Effect;

// The FF scene's inspector data, a small set of it: each hero's three jobs, the items, spells and a mix
// recipe, the slot reel, and two chapters of enemies. It goes in after the host builds scene 15, before Awake.
static class FinalFantasyData
{
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    public static void Install()
    {
        // a new session: the intro shows once per session
        typeof(FF_MainMenu).GetField("skipIntro", Fields).SetValue(null, false);
        Action host = SceneManager.BuildList[15];
        SceneManager.BuildList[15] = () => { host(); Fill(); };
    }

    static void Fill()
    {
        var game = Object.FindObjectOfType<FF_Game>();
        var battle = Object.FindObjectOfType<FF_BattleSystem>();
        var menu = Object.FindObjectOfType<FF_MainMenu>();
        // prefabs are assets, not in play
        var assets = new GameObject("assets");
        assets.SetActive(false);

        Set(menu, "char0Jobs", new List<FF_MainMenu.Job> { Job("Photographer", ("!scan", 1), ("Fire", 2)), Job("Assassin", ("!mix", 1), ("Fire", 2)), Job("Soldier") });
        Set(menu, "char1Jobs", new List<FF_MainMenu.Job> { Job("Soldier"), Job("Sniper"), Job("Medic", ("Cure", 1)) });
        Set(menu, "char2Jobs", new List<FF_MainMenu.Job> { Job("Thief", ("!steal", 1)), Job("Captain"), Job("Mage", ("Fire", 1)) });

        game.actors = Enumerable.Range(0, 3).Select(i => new FF_Game.Actor { mPMax = Curve(30, 300), currentStatus = new List<Status>() }).ToList();
        game.items = new List<FF_Game.Item> { Item("Potion", 3, -50), Item("Antidote", 2, 0, FF_Game.Group_Type.SINGLE, Status.POISON) };
        game.magics = new List<FF_Game.Ability>
        {
            Spell("Fire", 5, 100, false, FF_Game.Elements.FIRE), Spell("Cure", 4, -60, true),
            Spell("!scan", 0, 0, false), Spell("!steal", 0, 0, false), Spell("!mix", 0, 0, true),
        };
        game.mixRecipes = new[] { new FF_Game.Mix_Recipe { mixItemName = "Elixir", item1 = "Potion", item2 = "Antidote", result = Item("Elixir", 0, -150, FF_Game.Group_Type.ALL_ONLY) } };
        game.enemyDefeatSFX = new[] { Clip("defeat0"), Clip("defeat1"), Clip("defeat2"), Clip("defeat3") };
        // the damage pop-up: its text and outline
        GameObject counter = new GameObject("damageCounter", typeof(Animator));
        counter.transform.SetParent(assets.transform);
        new GameObject("damage", typeof(Text), typeof(Outline)).transform.SetParent(counter.transform);
        game.damageCounterAsset = counter.GetComponent<Animator>();

        RectTransform goblins = Group(assets, Enemy("Goblin", 30, 0), Enemy("Goblin", 30, 0), Enemy("Ice Bat", 30, 0, FF_Game.Elements.FIRE));
        FF_Enemy warlord = Enemy("Warlord", 300, 10);
        Set(warlord, "specialDeath", true);
        RectTransform boss = Group(assets, warlord);
        // the last boss dies with rays through a soft mask
        FF_Enemy lord = Enemy("Dark Lord", 300, 10);
        lord.gameObject.AddComponent<SoftMaskScript>();
        Set(lord, "finalDeath", true);
        RectTransform[] bosses = { boss, Group(assets, lord) };
        Set(battle, "backgrounds", Structs(battle, "BattleBackgrounds", 2, i => new object[] { "backgroundName", "chapter" + i, "spriteDay", new Sprite { name = "day" + i }, "spriteNight", new Sprite { name = "night" + i } }));
        Set(battle, "stages", Structs(battle, "EnemyGroup_Level", 2, i => Level(battle, goblins, "Potion")));
        Set(battle, "bossStages", Structs(battle, "EnemyGroup_Level", 2, i => Level(battle, bosses[i], "Antidote")));
        Set(battle, "superbosses", Structs(battle, "EnemyGroup_Level", 1, i => Level(battle, boss)));
        string[] reel = { "KO: levels of 3", "Full heal", "Poison", "Level drain", "KO: levels of 4", "No defend", "Silence", "Confusion",
            "Heal", "No magic", "Protect + Shell", "Superboss next", "MP refill", "No items", "Random item" };
        Set(battle, "slots", Structs(battle, "Slot_State", reel.Length, i => new object[] { "spriteToReference", new Sprite { name = "slot" + i }, "description", reel[i] }));
        Set(battle, "inventory", new List<string> { "Potion", "Antidote" });
    }

    static FF_MainMenu.Job Job(string name, params (string spell, int level)[] learn)
    {
        return new FF_MainMenu.Job
        {
            jobName = name, jobSprite = new Sprite { name = name }, damage = new Vector2(40, 50),
            HP = Curve(200, 2000), defense = Curve(5, 100), totalEXPNeeded = Curve(10, 10000),
            abilitiesToLearn = learn.Select(l => new FF_Game.Actor.AbilityLearn { spellName = l.spell, levelNeeded = l.level }).ToArray(),
        };
    }

    // a value by level / 100
    static AnimationCurve Curve(float first, float last)
    {
        return new AnimationCurve(new Keyframe(0, first), new Keyframe(1, last));
    }

    static FF_Game.Item Item(string name, int amount, int damage, FF_Game.Group_Type group = FF_Game.Group_Type.SINGLE, params Status[] clear)
    {
        return new FF_Game.Item { Name = name, amount = amount, damage = damage, ally = true, groups = group, addStatus = new Status[0], clearStatus = clear, animationName = "Item_" + name };
    }

    static FF_Game.Ability Spell(string name, int cost, int damage, bool ally, params FF_Game.Elements[] element)
    {
        return new FF_Game.Ability { Name = name, amount = cost, damage = damage, ally = ally, element = element, addStatus = new Status[0], clearStatus = new Status[0], animationName = "Spell_" + name };
    }

    static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    static FF_Enemy Enemy(string name, int hp, int defense, params FF_Game.Elements[] weakness)
    {
        FF_Enemy enemy = new GameObject(name, typeof(Image), typeof(FF_Enemy)).GetComponent<FF_Enemy>();
        enemy.Name = name;
        enemy.maxHP = hp;
        enemy.defense = defense;
        enemy.EXP = 50;
        enemy.attack = new Vector2(100, 100);
        Set(enemy, "accuracy", 1f);
        enemy.description = "A " + name + ".";
        enemy.magics = new FF_Game.Ability[0];
        enemy.weakness = weakness;
        enemy.absorb = enemy.nullify = new FF_Game.Elements[0];
        enemy.stealItems = new List<string> { "Potion" };
        return enemy;
    }

    static RectTransform Group(GameObject assets, params FF_Enemy[] enemies)
    {
        var group = new GameObject("group").GetComponent<RectTransform>();
        group.SetParent(assets.transform);
        for (int i = 0; i < enemies.Length; i++)
        {
            enemies[i].transform.SetParent(group);
            ((RectTransform)enemies[i].transform).anchoredPosition = new Vector2(-250 + 100 * i, 60 - 60 * i);
        }
        return group;
    }

    static object[] Level(FF_BattleSystem battle, RectTransform group, params string[] items)
    {
        Array supply = Structs(battle, "Resupply_Data", items.Length, i => new object[] { "supplyItem", items[i], "supplyAmount", 2 });
        return new object[] { "enemyGroups", new[] { group }, "randomItems", items, "supplyItems", supply };
    }

    // an array of one of the battle system's private serializable structs, field by field
    static Array Structs(FF_BattleSystem battle, string type, int length, Func<int, object[]> fields)
    {
        Type t = battle.GetType().GetNestedType(type, BindingFlags.NonPublic);
        Array array = Array.CreateInstance(t, length);
        for (int i = 0; i < length; i++)
        {
            object item = Activator.CreateInstance(t);
            object[] values = fields(i);
            for (int j = 0; j < values.Length; j += 2)
                Set(item, (string)values[j], values[j + 1]);
            array.SetValue(item, i);
        }
        return array;
    }

    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, Fields).SetValue(target, value);
    }
}
