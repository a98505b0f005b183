/*
 * Tracks achievements per save slot and reports them to Steam. AchievementUnlock sets the Steam
 * achievement and, for values below FF_STAGE0, also writes a per-slot PlayerPrefs flag that
 * Achievement_Data reads to pick its unlocked or locked texture.
 */
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Achievement_Data : MonoBehaviour
{
	public Texture _image;

	public Texture _locked;

	public bool isLocked;

	public string[] _title = new string[2];

	public string[] _description = new string[2];

	private void Awake()
	{
		Check();
	}

	/// <summary>
	/// Locked unless PlayerPrefs holds a key built from Game.currentSlot and this object's name. It
	/// matches the key AchievementUnlock writes only when the object is named like ach05, giving
	/// slot2_ach05 for DODGING_BULLETS in slot 2. Awake runs this once, so call it again to refresh
	/// the badge after an unlock.
	/// </summary>
	public void Check()
	{
		isLocked = !PlayerPrefs.HasKey("slot" + Game.currentSlot + "_" + base.gameObject.name);
		if (!isLocked)
		{
			base.gameObject.GetComponent<RawImage>().texture = _image;
		}
		else
		{
			base.gameObject.GetComponent<RawImage>().texture = _locked;
		}
	}
}
public static class AchievementManager
{
	public enum Achievement
	{
		ALMOST_LIKE_DLC = 0,
		BAD_LIGHTING = 1,
		BLEEDING_OUT = 2,
		CHEAP_MOTEL = 3,
		CRUSHED_HOPES = 4,
		DODGING_BULLETS = 5,
		GRAVE_SILENCE = 6,
		INVASION = 7,
		ITS_NOT_OVER = 8,
		ITS_NOT_THAT_SIMPLE = 9,
		ON_THE_LOOSE = 10,
		JOINING_THE_FORCE = 11,
		SURVIVAL_INSTINCTS = 12,
		REJECTING_THE_OFFER = 13,
		STEALING_TO_SURVIVE = 14,
		THANKS_FOR_PLAYING = 15,
		THE_FALL = 16,
		THE_WAR_HAS_BEGUN = 17,
		THERES_STILL_HOPE = 18,
		TOILET_BREAK = 19,
		TRUTH_BEHIND_DEVELOPMENT = 20,
		WELCOME_TO_YUGOSLAVIA = 21,
		I_TOLD_YOU_TO_BE_OUTSIDE_THE_FRAME = 22,
		ANXIETY = 23,
		HONOR = 24,
		KIA = 25,
		FALSE_COURAGE = 26,
		RODION_EXECUTION = 27,
		FINAL_SACRIFICE = 28,
		NOT_THE_SHARPEST_KNIFE_IN_THE_DRAWER = 29,
		FF_STAGE0 = 30,
		FF_STAGE1 = 31,
		FF_STAGE2 = 32,
		FF_STAGE3 = 33,
		FF_STAGE4 = 34,
		FF_STAGE5 = 35,
		FF_STAGE6 = 36,
		FF_WIN_DIMITRI_PHOTOGRAPHER = 37,
		FF_WIN_DIMITRI_ASSASSIN = 38,
		FF_WIN_DIMITRI_SOLDIER = 39,
		FF_WIN_IVAN_SOLDIER = 40,
		FF_WIN_IVAN_SNIPER = 41,
		FF_WIN_IVAN_MEDIC = 42,
		FF_WIN_RODION_THIEF = 43,
		FF_WIN_RODION_CAPTAIN = 44,
		FF_WIN_RODION_MAGE = 45,
		FF_ALCHEMIST = 46,
		FF_GATHERER = 47,
		FF_ENEMYSLAIN0 = 48
	}

	public static int currentSlot;

	public static Sprite[] _achImg;

	public static int checkpointData = 0;

	public static void AchievementUnlock(Achievement _data, bool show = true)
	{
		Debug.Log("ACHIEVEMENT UNLOCK: [" + (int)_data + "]    -->   " + _data);
		// Without Steam nothing is recorded, not even the local PlayerPrefs flag, and the counters
		// below stay untouched.
		if (!SteamManager.Initialized)
		{
			Debug.LogError("Steam Manager is not initialized! What is the point even?1+1+");
			return;
		}
		// Values from FF_STAGE0 up skip the per-slot flag and counters and go straight to Steam.
		if (_data >= Achievement.FF_STAGE0)
		{
			SteamUserStats.SetAchievement(_data.ToString());
			SteamUserStats.StoreStats();
			return;
		}
		int id = (int)_data;
		// Pads ids under 10 to two digits: 5 becomes _ach05, while 21 stays _ach21.
		string text = string.Empty;
		if (id < 10)
		{
			text = "0";
		}
		text = "slot" + Game.currentSlot + "_ach" + text + id;
		switch (_data)
		{
		// Each call adds one to the _aliens save value; the achievement unlocks only from the 12th
		// call on.
		case Achievement.INVASION:
			Game.Save("_aliens", Game.GetSave("_aliens") + 1);
			if (Game.GetSave("_aliens") < 12)
			{
				return;
			}
			break;
		case Achievement.SURVIVAL_INSTINCTS:
		{
			// Stores 1 for the current scene's build index, so repeats in one scene add nothing;
			// only build indexes 8, 11 and 12 together bring the sum to 3.
			string key = "regret_" + SceneManager.GetActiveScene().buildIndex;
			Game.Save(key, 1);
			if (Game.GetSave("regret_8") + Game.GetSave("regret_11") + Game.GetSave("regret_12") < 3)
			{
				return;
			}
			break;
		}
		case Achievement.NOT_THE_SHARPEST_KNIFE_IN_THE_DRAWER:
			// Same counting pattern as INVASION, unlocking from the third call on.
			Game.Save("_iAintTheSharpestToolInTheSheed", Game.GetSave("_iAintTheSharpestToolInTheSheed") + 1);
			if (Game.GetSave("_iAintTheSharpestToolInTheSheed") < 3)
			{
				return;
			}
			break;
		}
		SteamUserStats.SetAchievement(_data.ToString());
		SteamUserStats.StoreStats();
		PlayerPrefs.SetInt(text, 1);
	}
}
