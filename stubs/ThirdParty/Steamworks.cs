// Stand-in for Steamworks.NET (SteamUserStats) and the game's copy of its SteamManager component: a
// platform service, not rebuilt. It starts as if the Steam client were running and keeps the
// achievements that are set in memory.
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    public static class SteamUserStats
    {
        static readonly HashSet<string> achieved = new HashSet<string>();

        public static bool RequestCurrentStats()
        {
            return SteamManager.Initialized;
        }

        public static bool SetAchievement(string pchName)
        {
            if (!SteamManager.Initialized)
                return false;
            if (achieved.Add(pchName))
                UnityEngine.StandIn.Engine.Show("[steam] achievement " + pchName);
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = achieved.Contains(pchName);
            return SteamManager.Initialized;
        }

        public static bool StoreStats()
        {
            return SteamManager.Initialized;
        }

        public static bool ResetAllStats(bool bAchievementsToo)
        {
            if (bAchievementsToo)
                achieved.Clear();
            return true;
        }
    }
}

public class SteamManager : MonoBehaviour
{
    static SteamManager s_instance;
    bool m_bInitialized;

    static SteamManager Instance
    {
        get
        {
            if (s_instance == null)
                s_instance = new GameObject("SteamManager").AddComponent<SteamManager>();
            return s_instance;
        }
    }

    public static bool Initialized
    {
        get { return Instance.m_bInitialized; }
    }

    void Awake()
    {
        if (s_instance != null && s_instance != this)
        {
            Destroy(gameObject);
            return;
        }
        s_instance = this;
        DontDestroyOnLoad(gameObject);
        TryInitializing_OMG_IfThisDoesntWork_I_Will_KMS();
    }

    // the game's own retry of the Steam start: the stand-in client is always running
    public void TryInitializing_OMG_IfThisDoesntWork_I_Will_KMS()
    {
        m_bInitialized = true;
    }
}
