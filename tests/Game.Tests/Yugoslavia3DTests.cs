/*
 * Plays the 3D minigame with key scripts and checks movement, pickups, weapons, the keyed door and
 * the enemy. xUnit builds a new instance per test, so the constructor gives each test a fresh
 * scene 16, ticked once. Key lines go to Program.Step; the tests then read positions, HUD texts,
 * sprite names and private enemy fields, which Get pulls out by reflection.
 */
using System.Reflection;
using InControl;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using Yugoslavia3D;
using Object = UnityEngine.Object;

// the 3D minigame (build index 16) on the host's level: the player at 0 facing +z, the silver key at z 3, a door
// needing it in a wall at z 6, pistol ammo (8) at x 2 z 9, an enemy at z 12; health, score and a life at x -3,
// the rifle (20), the chaingun (50) and the ring at x 3, each row at z 1, 2, 3
public class Yugoslavia3DTests : GameTest
{
    /// <summary>
    /// Each access searches anew; the level holds one door and one enemy, so the first found is the
    /// one meant.
    /// </summary>
    static Door Door => Object.FindObjectOfType<Door>();
    static Enemy Enemy => Object.FindObjectOfType<Enemy>();

    public Yugoslavia3DTests()
    {
        SceneManager.Load(16);
        Engine.Tick();
    }

    static void Keys(params string[] lines)
    {
        foreach (string line in lines)
            Program.Step(line);
    }

    static T Get<T>(object o, string field)
    {
        // Reads a non-public instance field by name; a wrong name makes GetField return null and
        // then throws NullReferenceException, and a wrong T throws InvalidCastException.
        return (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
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
    public void LevelRunTakesTheKeyOpensTheDoorKillsTheEnemyOnceAndTakesTheAmmo()
    {
        Keys("wait 2 UpArrow");
        Assert.True(Player.main.HasKey(false));
        // Holding the key with the door still shut, the player stops short of the wall at z 6, in
        // the same range as when the key is missing.
        Assert.InRange(Player.main.transform.position.z, 5.3f, 5.41f);
        Keys("Return", "wait 1.2", "wait 1 UpArrow Alpha2", "wait 6 LeftControl", "wait 1");
        Assert.True(Get<bool>(Enemy, "isDead"));
        Assert.Equal("deathSprites3", Sprite(Enemy.gameObject));
        // Firing at the dead enemy must not restart its death frames, so the sprite stays at
        // deathSprites3.
        Keys("LeftControl", "wait 0.5");
        Assert.Equal("deathSprites3", Sprite(Enemy.gameObject));
        // Ammo is read before the pickup because the number of shots fired varies, so only the
        // gain of 8 is checked.
        int left = int.Parse(Hud("hud_ammo"));
        Keys("wait 0.6 E");
        Assert.Equal((left + 8).ToString(), Hud("hud_ammo"));
        Assert.Contains(Screen, l => l.EndsWith("[sound] openSound"));
        Assert.Equal(0, Debug.Errors);
    }

    [Fact]
    public void MovesTurnsStrafesAndSprintsAndTheEnemyFacesTheWay()
    {
        Keys("wait 1 W");
        Assert.InRange(Player.main.transform.position.z, 2.9f, 3.2f);
        Keys("wait 0.5 E");
        Assert.InRange(Player.main.transform.position.x, 1.4f, 1.7f);
        Keys("wait 0.9 RightArrow");
        // 0.9 s of turning gives about 90 degrees, facing +x, and from that side the enemy shows
        // mySprites2.
        Assert.InRange(Player.main.transform.eulerAngles.y, 89f, 94f);
        Assert.Equal("mySprites2", Sprite(Enemy.gameObject));
        // Sprinting forward for 1 s moves about 7 units, from x 1.5 to 8.6, against about 3 when
        // walking.
        Keys("wait 1 W LeftShift");
        Assert.InRange(Player.main.transform.position.x, 8.4f, 8.8f);
        // turned the way the player looks, the enemy shows its first side
        Enemy.transform.rotation = Quaternion.Euler(0, 90, 0);
        Engine.Run(0.1f);
        Assert.Equal("mySprites0", Sprite(Enemy.gameObject));
        Assert.Equal(0, Debug.Errors);
    }

    [Fact]
    public void FireHitsTheEnemyInRangeAndSpendsAmmo()
    {
        Keys("wait 2 UpArrow", "Return", "wait 1.2", "wait 1 UpArrow", "Alpha2", "LeftControl", "wait 0.5");
        float hp = Get<float>(Enemy, "HP");
        Assert.InRange(hp, 75f, 90f);
        // One pistol shot takes the 15 rounds down to 14.
        Assert.Equal("14", Hud("hud_ammo"));
        Keys("Alpha1", "LeftControl", "wait 0.5");
        // The Alpha1 weapon doesn't reach the enemy from here, so HP is unchanged; after 1.5 s
        // more forward, the next attack takes 10 to 25.
        Assert.Equal(hp, Get<float>(Enemy, "HP"));
        Keys("wait 1.5 UpArrow", "LeftControl");
        Assert.InRange(Get<float>(Enemy, "HP"), hp - 25, hp - 10);
        Assert.Contains(Screen, l => l.EndsWith("[sound] PISTOL"));
        Assert.Equal(0, Debug.Errors);
    }

    [Fact]
    public void SwitchesOnlyToWeaponsHeld()
    {
        Keys("Alpha2", "Alpha3");
        // Without the rifle, Alpha3 leaves the pistol in hand with its 15 rounds.
        Assert.Equal("15", Hud("hud_ammo"));
        // One second right and 0.3 s forward reach the rifle at x 3 z 1; Alpha4 then changes
        // nothing because the chaingun isn't held, so the HUD keeps 20.
        Keys("wait 1 E", "wait 0.3 W", "Alpha3", "Alpha4");
        Assert.Equal("20", Hud("hud_ammo"));
        InputManager.ActiveDevice.Hold(InputControlType.RightStickLeft);
        Engine.Run(0.1f);
        InputManager.ActiveDevice.Hold();
        Assert.Equal("", Hud("hud_ammo"));
        Assert.Equal(0, Debug.Errors);
    }

    [Fact]
    public void EachPickupGivesItsOnce()
    {
        // Walks the x -3 row of health, score and life twice, then the x 3 row twice, so any
        // pickup counted twice would break the totals.
        Keys("wait 1 Q", "wait 1 W", "wait 1 S", "wait 1 W", "wait 2 E", "wait 1 S", "wait 1 W", "Alpha3");
        Assert.Equal(new[] { "85", "100", "4", "20" }, new[] { Hud("Canvas/hud/hud_health"), Hud("Canvas/hud/hud_score"), Hud("Canvas/hud/hud_lives"), Hud("hud_ammo") });
        Keys("Alpha4");
        Assert.Equal("50", Hud("hud_ammo"));
        Keys("F");
        Assert.Equal("MidFigAnim_Ring0", Sprite(GameObject.Find("weapon")));
        Assert.Equal(0, Debug.Errors);
    }

    [Fact]
    public void DoorOpensWithItsKeyAndClosesFiveSecondsAfterThePlayerLeaves()
    {
        Keys("wait 2 UpArrow", "Return", "wait 1.2");
        // The door panel sits at local x -0.5 when open and at 0.5 when shut.
        Assert.Equal(-0.5f, Door.transform.Find("door").localPosition.x);
        Assert.Contains(Screen, l => l.EndsWith("[sound] music0"));
        Keys("wait 1 UpArrow", "wait 4.5");
        Assert.Equal(-0.5f, Door.transform.Find("door").localPosition.x);
        // After 1 s through the door and another 4.5 s it is still open; 2 s more passes five
        // seconds after leaving, and it has shut.
        Keys("wait 2");
        Assert.Equal(0.5f, Door.transform.Find("door").localPosition.x);
        Assert.Contains(Screen, l => l.EndsWith("[sound] closeSound"));
        Assert.Equal(0, Debug.Errors);
    }

    [Fact]
    public void DoorStaysShutWithoutItsKey()
    {
        // round the key to the door
        Keys("wait 0.5 E", "wait 1.7 W", "wait 0.5 Q", "Return", "wait 1.5 UpArrow");
        Assert.False(Player.main.HasKey(false));
        Assert.False(Door.isOpen);
        Assert.InRange(Player.main.transform.position.z, 5.3f, 5.41f);
        Assert.DoesNotContain(Screen, l => l.EndsWith("[sound] openSound"));
        Assert.Equal(0, Debug.Errors);
    }

    [Fact]
    public void RifleFiresWhileHeldAndEmptySwitchesToTheKnife()
    {
        Keys("wait 1 E", "wait 0.3 W", "Alpha3");
        Assert.Equal("20", Hud("hud_ammo"));
        // Holding fire for 10 s spends all 20 rounds, one RIFLE sound each, and the empty rifle
        // gives way to a weapon with no ammo text.
        Keys("wait 10 LeftControl");
        Assert.Equal(20, Screen.FindAll(l => l.EndsWith("[sound] RIFLE")).Count);
        Assert.Equal("", Hud("hud_ammo"));
        Assert.Equal(0, Debug.Errors);
    }
}
