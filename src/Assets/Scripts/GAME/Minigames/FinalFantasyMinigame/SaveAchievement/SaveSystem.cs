/*
 * Stores the minigame's progress as JSON in a single file under the persistent data path. Save
 * overwrites the file with the serialized object, Load reads it back and marks it as loaded, and
 * Delete removes the file if it exists. Minigame_FFMemoInfo and its nested character struct define
 * the serialized shape.
 */
using FinalFantasyMinigame;
using System.IO;
using UnityEngine;

namespace SaveNamespace
{
    public static class SaveSystem
    {
        public static void Save_FFMemoData(Minigame_FFMemoInfo newData)
        {
            File.WriteAllText(Application.persistentDataPath + "/minigame_ffMemo.dat", JsonUtility.ToJson(newData));
        }
        /// <summary>
        /// Returns a fresh object with isLoaded false if the file is missing, if JsonUtility
        /// rejects the JSON with ArgumentException, or if parsing gives null. Callers can use that
        /// flag to tell a real save from a default one.
        /// </summary>
        public static Minigame_FFMemoInfo Load_FFMemoData()
        {
            Minigame_FFMemoInfo memoSave_data = new Minigame_FFMemoInfo();

            if (File.Exists(Application.persistentDataPath + "/minigame_ffMemo.dat"))
            {
                try
                {
                    memoSave_data = JsonUtility.FromJson<Minigame_FFMemoInfo>(File.ReadAllText(Application.persistentDataPath + "/minigame_ffMemo.dat"));
                }
                catch (System.ArgumentException)
                {
                    return new Minigame_FFMemoInfo();
                }
                if (memoSave_data == null) return new Minigame_FFMemoInfo();
                // Set after parsing, so a loaded save reports true whatever value was written into
                // the file.
                memoSave_data.isLoaded = true;
            }
            return memoSave_data;
        }
        public static void Delete_FFMemoData()
        {
            if (File.Exists(Application.persistentDataPath + "/minigame_ffMemo.dat"))
            {
                File.Delete(Application.persistentDataPath + "/minigame_ffMemo.dat");
            }
        }

        [System.Serializable]
        public class Minigame_FFMemoInfo
        {
            public bool isLoaded;
            public int chapter;
            public int stage;
            public characterData[] saved_charData;
            public string[] itemNames;
            public int[] itemAmounts;
            public int ach_mix;
            public int ach_supply;
            public int ach_enemiesDefeated;

            [System.Serializable]
            public struct characterData
            {
                public int classID;
                public int level;
                public int additionalEXP;
                public string nameToSave;
                public int HP;
                public int MP;
                public FF_Game.Status_Effect[] currentStatus;
            }
        }
    }
}
