/*
 * Holds global game state in static fields and stores per-slot progress in PlayerPrefs. Keys take
 * the form "slot" + currentSlot + "_" + key, so every save, load or delete acts on whichever slot
 * currentSlot names at call time. A play-time counter is advanced by TimerAdd and moved to and
 * from the current slot by TimerSave and TimerGet. Scene loading redirects to index 1 in collector
 * mode.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Game
{
    // current saveslot
    public static int currentSlot = 0;

    // saving/loading data
    public static void Save(string key, int value)
    {
        // Example: with currentSlot 2, key "hour" is written as "slot2_hour".
        PlayerPrefs.SetInt("slot" + currentSlot + "_" + key, value);
    }

    public static int GetSave(string key)
    {
        // Returns 0 for a key never saved in this slot.
        return PlayerPrefs.GetInt("slot" + currentSlot + "_" + key);
    }

    /// <summary>
    /// Removes this slot's checkpoint, timer, choice, ending and alien keys. Keys passed to Save
    /// with a leading underscore show up below with a double underscore.
    /// </summary>
    public static void DeleteChoiceData()
    {
        PlayerPrefs.DeleteKey("slot" + currentSlot + "_Checkpoint");

        // minigame data
        PlayerPrefs.DeleteKey("slot" + currentSlot + "_killed");

        // timer info
        PlayerPrefs.DeleteKey("slot" + currentSlot + "_seconds");
        PlayerPrefs.DeleteKey("slot" + currentSlot + "_minutes");
        PlayerPrefs.DeleteKey("slot" + currentSlot + "_hour");

        // delete choices
        PlayerPrefs.DeleteKey("slot" + currentSlot + "_choice01_attack");
        PlayerPrefs.DeleteKey("slot" + currentSlot + "_choice01_escape");
        PlayerPrefs.DeleteKey("slot" + currentSlot + "_choice02_barehanded");
        PlayerPrefs.DeleteKey("slot" + currentSlot + "_choice02_armed");
        PlayerPrefs.DeleteKey("slot" + currentSlot + "_choice03_decline");
        PlayerPrefs.DeleteKey("slot" + currentSlot + "_choice03_accept");
        PlayerPrefs.DeleteKey("slot" + currentSlot + "_choice04_kill");
        PlayerPrefs.DeleteKey("slot" + currentSlot + "_choice04_knockout");
        PlayerPrefs.DeleteKey("slot" + currentSlot + "_choice05_leave");
        PlayerPrefs.DeleteKey("slot" + currentSlot + "_choice05_shovel");
        PlayerPrefs.DeleteKey("slot" + currentSlot + "_choice06_attack");
        PlayerPrefs.DeleteKey("slot" + currentSlot + "_choice06_sneak");
        PlayerPrefs.DeleteKey("slot" + currentSlot + "_choice07_ammo");
        PlayerPrefs.DeleteKey("slot" + currentSlot + "_choice07_supply");
        PlayerPrefs.DeleteKey("slot" + currentSlot + "_choice08_kill");
        PlayerPrefs.DeleteKey("slot" + currentSlot + "_choice08_spare");

        // endings
        PlayerPrefs.DeleteKey("slot" + currentSlot + "_extraAmmo");
        PlayerPrefs.DeleteKey("slot" + currentSlot + "_extraSupplies");

        // alien slayed info
        PlayerPrefs.DeleteKey("slot" + currentSlot + "_aliens");
        PlayerPrefs.DeleteKey("slot" + currentSlot + "__aliens");
        PlayerPrefs.DeleteKey("slot" + currentSlot + "__iAintTheSharpestToolInTheSheed");

    }

    // timer stuff
    public static int seconds, minutes, hour;

    /// <summary>
    /// Each unit resets to 0 rather than dropping by 60, which matches a normal carry when the
    /// clock moves one second per call. Example: 59 s, 59 min, 3 h becomes 0 s, 0 min, 4 h.
    /// </summary>
    public static void TimerAdd()
    {
        seconds++;

        // seconds to minutes
        while (seconds >= 60)
        {
            seconds = 0;
            minutes++;
        }

        // minutes to hours
        while (minutes >= 60)
        {
            minutes = 0;
            hour++;
        }
    }
    public static void TimerSave()
    {
        Save("seconds", seconds);
        Save("minutes", minutes);
        Save("hour", hour);
    }
    public static void TimerGet()
    {
        // Missing keys read back as 0, so a slot with no saved time starts the clock at zero.
        seconds = Game.GetSave("seconds");
        minutes = Game.GetSave("minutes");
        hour = Game.GetSave("hour");
    }

    // arrau of strings used for endings
    public static string[] ending = new string[2] { "NO DATA", "BRAK DANYCH" };

    // saving and loading checkpoint data
    public static void SaveCheckpoint(int index)
    {
        PlayerPrefs.SetInt("slot" + currentSlot + "_Checkpoint", index);
    }

    public static int GetCheckpoint()
    {
        // Returns 0 when no checkpoint is stored, which looks the same as checkpoint 0;
        // HasCheckpoint tells the two apart.
        return PlayerPrefs.GetInt("slot" + currentSlot + "_Checkpoint");
    }

    public static bool HasCheckpoint()
    {
        return PlayerPrefs.HasKey("slot" + currentSlot + "_Checkpoint");
    }

    // when we attempt to load a level that exists in story but not in collector mode.
    public static void LoadLevelIfNotCollectorMode(int levelIndex)
    {
        // In collector mode this always loads build index 1, whatever levelIndex is.
        SceneManager.LoadScene(!MainMenu.collectorMode ? levelIndex : 1);
    }

    // inner workings like vhs color sat & tape distortion
    public static bool VHS_saturation = true;
    public static bool VHS_layer = true;

    // timeline bool
    public static bool notifiedBackwardsTravel = false;

    // is allowed to pause the game
    public static bool allowedPause;
}
