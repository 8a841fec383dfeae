// Stand-in for the maker's Steam wrapper (PELTARO.Steam SteamInit, PELTAROSteamSDK): no Steam client runs here; user stats and achievements are kept in memory.
using System.Collections.Generic;
using UnityEngine;

namespace PELTARO.Steam
{
    public static class SteamInit
    {
        static SteamInit()
        {
            PlayerLoop.ResetHook += () => Initialized = false;
        }

        // false unless a test or the host sets it.
        public static bool Initialized { get; set; }
    }

    public class PELTAROSteamSDK
    {
        private static PELTAROSteamSDK instance;

        private readonly HashSet<string> achievements = new HashSet<string>();
        private readonly Dictionary<string, int> stats = new Dictionary<string, int>();

        static PELTAROSteamSDK()
        {
            PlayerLoop.ResetHook += () => instance = null;
        }

        public static PELTAROSteamSDK Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PELTAROSteamSDK();
                }
                return instance;
            }
        }

        // The stand-in's own: the id GetSteamUserID returns.
        public ulong SteamUserID { get; set; } = 76561197960265729UL;

        // The stand-in's own: unlocked achievement ids and stat values, for tests to read or preset.
        public ISet<string> Achievements
        {
            get { return achievements; }
        }

        public IDictionary<string, int> Stats
        {
            get { return stats; }
        }

        // The stand-in's own: how many times StoreStats was called.
        public int StoreCount { get; private set; }

        public ulong GetSteamUserID()
        {
            return SteamUserID;
        }

        // The in-memory store always answers, so this succeeds.
        public bool UserStat_RequestCurrentStats()
        {
            return true;
        }

        public bool UserStat_SetAchievement(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }
            achievements.Add(name);
            return true;
        }

        public bool UserStat_GetAchievement(string name, out bool achieved)
        {
            achieved = name != null && achievements.Contains(name);
            return name != null;
        }

        public bool UserStat_SetStat(string name, int value)
        {
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }
            stats[name] = value;
            return true;
        }

        public bool UserStat_StoreStats()
        {
            StoreCount++;
            return true;
        }
    }
}
