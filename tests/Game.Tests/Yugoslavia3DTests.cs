using System;
using System.Reflection;
using InControl;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using Yugoslavia3D;
using Object = UnityEngine.Object;

// the 3D minigame (build index 16) with a small level as its inspector would hold it: the player at 0 facing +z,
// the silver key at z 3, a door needing it at z 6, an enemy at z 12, pistol ammo (8) at x 2 z 9
public class Yugoslavia3DTests : GameTest
{
    Door door;
    Enemy enemy;
    Pickup ammo;

    void Load(Action more = null)
    {
        Action host = SceneManager.BuildList[16];
        SceneManager.BuildList[16] = () =>
        {
            host();
            Set(Object.FindObjectOfType<Player>(), "weapons", new[] { Weapon("KNIFE"), Weapon("PISTOL"), Weapon("RIFLE"), Weapon("CHAINGUN") });
            Pickup("Key", 0, "KNIFE", 0, 3);
            GameObject d = Box("Door", new Vector3(-0.5f, 0, 6), new Vector3(1, 2, 3), true);
            d.GetComponent<BoxCollider>().center = new Vector3(0.5f, 0, 0);
            Box("door", new Vector3(0.5f, 0, 0), new Vector3(1, 2, 0.2f)).transform.SetParent(d.transform, false);
            door = d.AddComponent<Door>();
            Set(door, "needsKey", 1);
            Set(door, "doorOpenSpeed", 1f);
            enemy = Box("Enemy", new Vector3(0, 0, 12), Vector3.one).AddComponent<Enemy>();
            new GameObject("sprite").AddComponent<SpriteRenderer>().transform.SetParent(enemy.transform, false);
            Set(enemy, "mySprites", new Sprite[8]);
            ammo = Pickup("Ammo", 8, "PISTOL", 2, 9);
            more?.Invoke();
        };
        SceneManager.Load(16);
        Engine.Tick();
    }

    static void Set(object o, string field, object value)
    {
        FieldInfo f = o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        f.SetValue(o, value is string s && f.FieldType.IsEnum ? Enum.Parse(f.FieldType, s) : value);
    }

    static T Get<T>(object o, string field)
    {
        return (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
    }

    static Player.Weapon Weapon(string type)
    {
        var w = new Player.Weapon { weaponHit = (AudioClip)SceneStandIn.Blank(typeof(AudioClip), type) };
        Set(w, "weaponType", type);
        return w;
    }

    static GameObject Box(string name, Vector3 at, Vector3 size, bool trigger = false)
    {
        var go = new GameObject(name);
        go.transform.position = at;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return go;
    }

    static Pickup Pickup(string type, int amount, string weapon, float x, float z)
    {
        Pickup p = Box(type, new Vector3(x, 0, z), Vector3.one, true).AddComponent<Pickup>();
        Set(p, "type", type);
        Set(p, "amount", amount);
        Set(p, "weaponType", weapon);
        return p;
    }

    static string Hud(string path)
    {
        return GameObject.Find(path).GetComponent<Text>().text;
    }

    static string Sprite(GameObject go)
    {
        Sprite s = go.GetComponentInChildren<SpriteRenderer>().sprite;
        return s != null ? s.name : "";
    }

    [Fact]
    public void LevelRunTakesTheKeyOpensTheDoorKillsTheEnemyAndTakesTheAmmo()
    {
        Load();
        Program.Step("wait 2 UpArrow");
        Assert.True(Player.main.HasKey(false));
        Assert.InRange(Player.main.transform.position.z, 5.3f, 5.41f);
        Program.Step("Return");
        Engine.Run(1.2f);
        Program.Step("wait 1 UpArrow Alpha2");
        Program.Step("wait 6 LeftControl");
        Assert.True(Get<bool>(enemy, "isDead"));
        int left = int.Parse(Hud("hud_ammo"));
        Program.Step("wait 0.6 E");
        Assert.False(ammo);
        Assert.Equal((left + 8).ToString(), Hud("hud_ammo"));
        Assert.Contains(Screen, l => l.EndsWith("[sound] openSound"));
        Assert.Equal(0, Debug.Errors);
    }

    [Fact]
    public void MovesTurnsStrafesAndSprints()
    {
        Load();
        Program.Step("wait 1 W");
        Assert.InRange(Player.main.transform.position.z, 2.9f, 3.2f);
        Program.Step("wait 0.5 E");
        Assert.InRange(Player.main.transform.position.x, 1.4f, 1.7f);
        Program.Step("wait 0.9 RightArrow");
        Assert.InRange(Player.main.transform.eulerAngles.y, 89f, 94f);
        Program.Step("wait 1 W LeftShift");
        Assert.InRange(Player.main.transform.position.x, 8.4f, 8.8f);
        Assert.Equal(0, Debug.Errors);
    }

    [Fact]
    public void FireHitsTheEnemyInRangeAndSpendsAmmo()
    {
        Load(() => Object.FindObjectOfType<Player>().transform.position = new Vector3(0, 0, 8));
        Program.Step("Alpha2");
        Program.Step("LeftControl");
        Engine.Run(0.5f);
        float hp = Get<float>(enemy, "HP");
        Assert.InRange(hp, 75f, 90f);
        Assert.Equal("14", Hud("hud_ammo"));
        Program.Step("Alpha1");
        Program.Step("LeftControl");
        Engine.Run(0.5f);
        Assert.Equal(hp, Get<float>(enemy, "HP"));
        Program.Step("wait 1.5 UpArrow");
        Program.Step("LeftControl");
        Assert.InRange(Get<float>(enemy, "HP"), hp - 25, hp - 10);
        Assert.Contains(Screen, l => l.EndsWith("[sound] PISTOL"));
        Assert.Equal(0, Debug.Errors);
    }

    [Fact]
    public void SwitchesOnlyToWeaponsHeldAndLoaded()
    {
        Load(() => Pickup("Weapon", 0, "RIFLE", 0, 1));
        Program.Step("Alpha2");
        Assert.Equal("15", Hud("hud_ammo"));
        Program.Step("wait 0.5 UpArrow");
        Program.Step("Alpha3");
        Program.Step("Alpha4");
        Assert.Equal("15", Hud("hud_ammo"));
        InputManager.ActiveDevice.Hold(InputControlType.RightStickLeft);
        Engine.Run(0.1f);
        InputManager.ActiveDevice.Hold();
        Assert.Equal("", Hud("hud_ammo"));
        Assert.Equal(0, Debug.Errors);
    }

    [Fact]
    public void EachPickupGivesItsOnce()
    {
        Load(() =>
        {
            Pickup("Health", 25, "KNIFE", 0, -1);
            Pickup("Score", 100, "KNIFE", 0, -2);
            Pickup("Lives", 1, "KNIFE", 0, -3);
            Pickup("Weapon", 20, "RIFLE", 0, -4);
            Pickup("Key", 1, "KNIFE", 0, -5);
            Pickup("Weapon", 0, "RING", 0, -6);
        });
        Program.Step("wait 2.5 DownArrow");
        Program.Step("wait 2.5 UpArrow");
        Program.Step("Alpha3");
        Program.Step("F");
        Assert.Equal(new[] { "85", "100", "4", "20" }, new[] { Hud("Canvas/hud/hud_health"), Hud("Canvas/hud/hud_score"), Hud("Canvas/hud/hud_lives"), Hud("hud_ammo") });
        Assert.True(Player.main.HasKey(true));
        Assert.Equal("MidFigAnim_Ring0", Sprite(GameObject.Find("weapon")));
        Assert.Equal(0, Debug.Errors);
    }

    [Fact]
    public void DoorOpensWithItsKeyAndClosesFiveSecondsAfterThePlayerLeaves()
    {
        Load();
        Program.Step("wait 2 UpArrow");
        Program.Step("Return");
        Engine.Run(1.2f);
        Assert.Equal(-0.5f, door.transform.Find("door").localPosition.x);
        Assert.Contains(Screen, l => l.EndsWith("[sound] music0"));
        Program.Step("wait 1 UpArrow");
        Engine.Run(4.5f);
        Assert.Equal(-0.5f, door.transform.Find("door").localPosition.x);
        Engine.Run(2);
        Assert.Equal(0.5f, door.transform.Find("door").localPosition.x);
        Assert.Contains(Screen, l => l.EndsWith("[sound] closeSound"));
        Assert.Equal(0, Debug.Errors);
    }

    [Fact]
    public void EnemyFacesThePlayerAndDiesOnce()
    {
        Load(() => Object.FindObjectOfType<Player>().transform.position = new Vector3(0, 0, 8));
        Program.Step("wait 0.9 RightArrow");
        Assert.Equal("mySprites2", Sprite(enemy.gameObject));
        Program.Step("wait 0.9 LeftArrow");
        Assert.Equal("mySprites0", Sprite(enemy.gameObject));
        Program.Step("Alpha2");
        Input.Hold(KeyCode.LeftControl);
        Engine.RunUntil(() => Get<bool>(enemy, "isDead"), 8);
        Input.Hold();
        Engine.Run(1);
        Assert.Equal("deathSprites3", Sprite(enemy.gameObject));
        Program.Step("LeftControl");
        Assert.Equal("deathSprites3", Sprite(enemy.gameObject));
        Assert.Equal(0, Debug.Errors);
    }

    [Fact]
    public void DoorStaysShutWithoutItsKey()
    {
        Load(() => Set(door, "needsKey", 2));
        Program.Step("wait 2 UpArrow");
        Program.Step("Return");
        Program.Step("wait 1.5 UpArrow");
        Assert.True(Player.main.HasKey(false));
        Assert.False(door.isOpen);
        Assert.InRange(Player.main.transform.position.z, 5.3f, 5.41f);
        Assert.DoesNotContain(Screen, l => l.EndsWith("[sound] openSound"));
        Assert.Equal(0, Debug.Errors);
    }

    [Fact]
    public void RifleFiresWhileHeldAndEmptySwitchesToTheKnife()
    {
        Load(() => Pickup("Weapon", 5, "RIFLE", 0, 1));
        Program.Step("wait 0.5 UpArrow");
        Program.Step("Alpha3");
        Assert.Equal("5", Hud("hud_ammo"));
        Program.Step("wait 3 LeftControl");
        Assert.Equal(5, Screen.FindAll(l => l.EndsWith("[sound] RIFLE")).Count);
        Assert.Equal("", Hud("hud_ammo"));
        Assert.Equal(0, Debug.Errors);
    }
}
