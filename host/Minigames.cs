// The build list's two minigame scenes with what their inspectors hold, in its plainest working form:
// the FF game's party jobs, items, spells, mix recipe, slot reel and two chapters of enemies (15), and the
// 3D game's weapons and a small level (16).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FinalFantasyMinigame;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Status = FinalFantasyMinigame.FF_Game.Status_Effect;

public static partial class BuildSettings
{
    static void FinalFantasy()
    {
        Root("Main Camera", typeof(Camera), typeof(Assets.Pixelation.Scripts.Chunky), typeof(JetFistGames.RetroTVFX.CRTEffect));
        GameObject battle = Root("FF", typeof(FF_Game), typeof(FF_BattleSystem), typeof(CanvasGroup));
        // the battle screen shows when a battle starts (FF_BattleSystem.cs:173)
        battle.GetComponent<CanvasGroup>().alpha = 0;
        // a party row's texts, by index: name, HP, "/", max HP, MP (FF_BattleSystem.cs:132-133)
        for (int i = 0; i < 3; i++)
        {
            GameObject row = SceneStandIn.Child(battle.transform.Find("_Windows/_PARTYWindow").gameObject, "Char" + i);
            foreach (string text in new[] { "name", "HP", "slash", "HPMax", "MP" })
                SceneStandIn.Child(row, text, typeof(Text));
        }
        // the item window's six entries, each with its amount as a child (FF_BattleSystem.cs:467)
        for (int i = 0; i < 6; i++)
            SceneStandIn.Child(SceneStandIn.Child(battle.transform.Find("_Windows/_ITEMWindow").gameObject, "selectableItems" + i, typeof(Text)), "amount", typeof(Text));
        GameObject menu = Root("FF_MenuCanvas", typeof(Canvas), typeof(FF_MainMenu));
        // each hero's three job pictures, shown while picking a job (FF_MainMenu.cs:232-242)
        for (int i = 0; i < 3; i++)
        {
            GameObject jobs = SceneStandIn.Child(SceneStandIn.Child(menu, "_Character" + i), "AvailableJobs", typeof(CanvasGroup));
            jobs.GetComponent<CanvasGroup>().alpha = 0;
            for (int j = 0; j < 3; j++)
                SceneStandIn.Child(jobs, "job" + j, typeof(RawImage));
        }
        Root("EventSystem", typeof(EventSystem));
        PartyAndEnemies(battle.GetComponent<FF_Game>(), battle.GetComponent<FF_BattleSystem>(), menu.GetComponent<FF_MainMenu>());
    }

    // each hero's three jobs, the items, spells and a mix recipe, the slot reel, and two chapters of enemies
    static void PartyAndEnemies(FF_Game game, FF_BattleSystem battle, FF_MainMenu menu)
    {
        // prefabs are assets, not in play
        GameObject assets = Root("assets");
        // Inactive, so the enemies parked under it never run Start while they stay here, and their
        // appear animation and HP fill wait.
        assets.SetActive(false);

        // Each learned ability names an entry of game.magics, so "!scan", "!mix" and "Fire" must
        // match its spell names exactly; the number is the level it is learned at.
        Set(menu, "char0Jobs", new List<FF_MainMenu.Job> { Job("Photographer", ("!scan", 1), ("Fire", 2)), Job("Assassin", ("!mix", 1), ("Fire", 2)), Job("Soldier") });
        Set(menu, "char1Jobs", new List<FF_MainMenu.Job> { Job("Soldier"), Job("Sniper"), Job("Medic", ("Cure", 1)) });
        Set(menu, "char2Jobs", new List<FF_MainMenu.Job> { Job("Thief", ("!steal", 1)), Job("Captain"), Job("Mage", ("Fire", 1)) });

        // Three actors, one per hero row and job list. MP max eases from 30 at level 0 to 300 at
        // level 100, and at level 50 it is 165.
        game.actors = Enumerable.Range(0, 3).Select(i => new FF_Game.Actor { mPMax = Curve(30, 300), currentStatus = new List<Status>() }).ToList();
        game.items = new List<FF_Game.Item> { Item("Potion", 3, -50), Item("Antidote", 2, 0, FF_Game.Group_Type.SINGLE, Status.POISON) };
        game.magics = new List<FF_Game.Ability>
        {
            Spell("Fire", 5, 100, false, FF_Game.Elements.FIRE), Spell("Cure", 4, -60, true),
            Spell("!scan", 0, 0, false), Spell("!steal", 0, 0, false), Spell("!mix", 0, 0, true),
        };
        // The recipe's item1 and item2 name the two items above. The Elixir it yields starts with
        // 0 in stock.
        game.mixRecipes = new[] { new FF_Game.Mix_Recipe { mixItemName = "Elixir", item1 = "Potion", item2 = "Antidote", result = Item("Elixir", 0, -150, FF_Game.Group_Type.ALL_ONLY) } };
        // four defeat sounds, not the three the script starts with (FF_Enemy.cs:181 plays the fourth)
        game.enemyDefeatSFX = new AudioClip[4];
        // the damage pop-up: its text and outline
        GameObject counter = SceneStandIn.Child(assets, "damageCounter", typeof(Animator));
        SceneStandIn.Child(counter, "damage", typeof(Text), typeof(Outline));
        game.damageCounterAsset = counter.GetComponent<Animator>();

        // Group places enemy i at (-250 + 100i, 60 - 60i), so the goblins stand at (-250, 60) and
        // (-150, 0) and the bat at (-50, -60).
        RectTransform goblins = Group(assets, Enemy("Goblin", 30, 0), Enemy("Goblin", 30, 0), Enemy("Ice Bat", 30, 0, FF_Game.Elements.FIRE));
        FF_Enemy warlord = Enemy("Warlord", 300, 10);
        // specialDeath and finalDeath are private serialized fields, so they go through Set.
        Set(warlord, "specialDeath", true);
        RectTransform boss = Group(assets, warlord);
        // the last boss dies with rays through a soft mask
        FF_Enemy lord = Enemy("Dark Lord", 300, 10);
        // The final death path reads SoftMaskScript from the enemy itself and drives its CutOff,
        // so the script must sit on the same object.
        lord.gameObject.AddComponent<SoftMaskScript>();
        Set(lord, "finalDeath", true);
        // bossStages[i] takes bosses[i]: chapter 0 ends with the Warlord and chapter 1 with the
        // Dark Lord.
        RectTransform[] bosses = { boss, Group(assets, lord) };
        Set(battle, "backgrounds", Structs(battle, "BattleBackgrounds", 2, i => new object[] { "backgroundName", "chapter" + i }));
        // The one goblin group serves both chapters' stages.
        Set(battle, "stages", Structs(battle, "EnemyGroup_Level", 2, i => Level(battle, goblins, "Potion")));
        Set(battle, "bossStages", Structs(battle, "EnemyGroup_Level", 2, i => Level(battle, bosses[i], "Antidote")));
        // The single superboss stage reuses the Warlord's group, which the first boss stage also
        // uses.
        Set(battle, "superbosses", Structs(battle, "EnemyGroup_Level", 1, i => Level(battle, boss)));
        string[] reel = { "KO: levels of 3", "Full heal", "Poison", "Level drain", "KO: levels of 4", "No defend", "Silence", "Confusion",
            "Heal", "No magic", "Protect + Shell", "Superboss next", "MP refill", "No items", "Random item" };
        // One slot per reel entry, 15 here, in this order.
        Set(battle, "slots", Structs(battle, "Slot_State", reel.Length, i => new object[] { "description", reel[i] }));
        // Inventory entries are item names and must match the Item names above.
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
        // Keyframe(time, value) leaves both tangents flat, so the curve eases in and out rather
        // than running straight. Curve(200, 2000) gives 1100 at 0.5 but about 481 at 0.25.
        return new AnimationCurve(new Keyframe(0, first), new Keyframe(1, last));
    }

    static FF_Game.Item Item(string name, int amount, int damage, FF_Game.Group_Type group = FF_Game.Group_Type.SINGLE, params Status[] clear)
    {
        // Every item targets allies. addStatus is an empty array rather than null.
        return new FF_Game.Item { Name = name, amount = amount, damage = damage, ally = true, groups = group, addStatus = new Status[0], clearStatus = clear, animationName = "Item_" + name };
    }

    static FF_Game.Ability Spell(string name, int cost, int damage, bool ally, params FF_Game.Elements[] element)
    {
        // The MP cost goes in amount.
        return new FF_Game.Ability { Name = name, amount = cost, damage = damage, ally = ally, element = element, addStatus = new Status[0], clearStatus = new Status[0], animationName = "Spell_" + name };
    }

    static FF_Enemy Enemy(string name, int hp, int defense, params FF_Game.Elements[] weakness)
    {
        FF_Enemy enemy = Root(name, typeof(Image), typeof(FF_Enemy)).GetComponent<FF_Enemy>();
        enemy.Name = name;
        enemy.maxHP = hp;
        enemy.defense = defense;
        enemy.EXP = 50;
        // Random.Range(100, 100) returns 100, so these enemies' Attack is always 100.
        enemy.attack = new Vector2(100, 100);
        // accuracy is private. A value of 1 makes Accuracy read 1, or 0.2 under BLIND.
        Set(enemy, "accuracy", 1f);
        enemy.description = "A " + name + ".";
        enemy.magics = new FF_Game.Ability[0];
        enemy.weakness = weakness;
        // Both fields share one empty array; with no elements, nothing can change through either.
        enemy.absorb = enemy.nullify = new FF_Game.Elements[0];
        enemy.stealItems = new List<string> { "Potion" };
        return enemy;
    }

    static RectTransform Group(GameObject assets, params FF_Enemy[] enemies)
    {
        RectTransform group = SceneStandIn.Child(assets, "group").GetComponent<RectTransform>();
        for (int i = 0; i < enemies.Length; i++)
        {
            // Parented here, the enemy turns inactive with the assets root. Its position is set
            // afterwards, so the kept world position does not matter.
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
        // The type must be a non-public nested type of FF_BattleSystem. Any other name gives null,
        // and CreateInstance then throws.
        Type t = battle.GetType().GetNestedType(type, BindingFlags.NonPublic);
        Array array = Array.CreateInstance(t, length);
        for (int i = 0; i < length; i++)
        {
            // The struct is boxed here and its fields are set on the box; array.SetValue then
            // copies it in. Setting fields after storing would leave the array element unchanged.
            object item = Activator.CreateInstance(t);
            object[] values = fields(i);
            // fields returns name/value pairs, so its length must be even.
            for (int j = 0; j < values.Length; j += 2)
                Set(item, (string)values[j], values[j + 1]);
            array.SetValue(item, i);
        }
        return array;
    }

    // a private serialized field, as the inspector sets it; an enum by its name
    static void Set(object target, string field, object value)
    {
        // GetField on the runtime type does not return private fields declared in a base class.
        // Such a field is not found, and f is null.
        FieldInfo f = target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        // Enum.Parse is case-sensitive, so a name like "KNIFE" must match an enum member exactly
        // as written.
        f.SetValue(target, value is string s && f.FieldType.IsEnum ? Enum.Parse(f.FieldType, s) : value);
    }

    // the 3D level, north (+z) ahead of the player at the origin: the silver key 3 m ahead, a wall at 6 m with a
    // door in it that needs the key, 8 pistol rounds at 2 m right 9 m ahead, an enemy 12 m ahead; 3 m to the left,
    // 1, 2 and 3 m ahead, health, score and a life; 3 m to the right the rifle, the chaingun and the ring
    static void Yugoslavia()
    {
        Root("Main Camera", typeof(Camera));
        Yugoslavia3D.Player player = Root("Player", typeof(CharacterController), typeof(Yugoslavia3D.Player)).GetComponent<Yugoslavia3D.Player>();
        // Weapons go in this order, from index 0 KNIFE to 3 CHAINGUN.
        Set(player, "weapons", new[] { "KNIFE", "PISTOL", "RIFLE", "CHAINGUN" }.Select(Weapon).ToArray());
        // the keys' icons on the HUD, off until a key is picked up (Player.cs:60-65)
        GameObject hud = SceneStandIn.Child(Root("Canvas", typeof(Canvas)), "hud");
        foreach (string key in new[] { "hud_skey", "hud_gkey" })
            SceneStandIn.Child(hud, key, typeof(Image)).GetComponent<Image>().enabled = false;
        Pickup("Key", 0, "KNIFE", 0, 3);
        // Walls 20 m wide centred at x = ±10.5 span 0.5 to 20.5 on each side. That leaves a 1 m
        // gap from -0.5 to 0.5 at z = 6 for the door.
        foreach (float x in new[] { -10.5f, 10.5f })
            Box("Wall", new Vector3(x, 0, 6), new Vector3(20, 2, 0.2f));
        // The door object's origin sits on the gap's left edge. Its trigger, shifted 0.5 right,
        // covers the gap and is 3 m deep, so it reaches 1.5 m each side of the wall.
        GameObject door = Box("Door", new Vector3(-0.5f, 0, 6), new Vector3(1, 2, 3), true);
        door.GetComponent<BoxCollider>().center = new Vector3(0.5f, 0, 0);
        // false keeps the local position, putting the solid panel at world x 0 inside the gap;
        // true would leave it at world (0.5, 0, 0).
        Box("door", new Vector3(0.5f, 0, 0), new Vector3(1, 2, 0.2f)).transform.SetParent(door.transform, false);
        Yugoslavia3D.Door opener = door.AddComponent<Yugoslavia3D.Door>();
        Set(opener, "needsKey", 1);
        Set(opener, "doorOpenSpeed", 1f);
        Pickup("Ammo", 8, "PISTOL", 2, 9);
        GameObject enemy = Box("Enemy", new Vector3(0, 0, 12), Vector3.one);
        enemy.AddComponent<Yugoslavia3D.Enemy>();
        SceneStandIn.Child(enemy, "enemy", typeof(SpriteRenderer));
        Pickup("Health", 25, "KNIFE", -3, 1);
        Pickup("Score", 100, "KNIFE", -3, 2);
        Pickup("Lives", 1, "KNIFE", -3, 3);
        Pickup("Weapon", 20, "RIFLE", 3, 1);
        Pickup("Weapon", 50, "CHAINGUN", 3, 2);
        Pickup("Weapon", 0, "RING", 3, 3);
    }

    static Yugoslavia3D.Player.Weapon Weapon(string type)
    {
        var weapon = new Yugoslavia3D.Player.Weapon { weaponHit = (AudioClip)SceneStandIn.Blank(typeof(AudioClip), type) };
        Set(weapon, "weaponType", type);
        return weapon;
    }

    static GameObject Box(string name, Vector3 at, Vector3 size, bool trigger = false)
    {
        GameObject box = Root(name, typeof(BoxCollider));
        box.transform.position = at;
        box.GetComponent<BoxCollider>().size = size;
        box.GetComponent<BoxCollider>().isTrigger = trigger;
        return box;
    }

    static void Pickup(string type, int amount, string weapon, float x, float z)
    {
        // Every pickup is a 1 m trigger cube at ground level.
        var pickup = Box(type, new Vector3(x, 0, z), Vector3.one, true).AddComponent<Yugoslavia3D.Pickup>();
        Set(pickup, "type", type);
        Set(pickup, "amount", amount);
        Set(pickup, "weaponType", weapon);
    }
}
