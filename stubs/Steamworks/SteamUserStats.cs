// Stand-in for the Steamworks.NET SteamUserStats API: no Steam client runs here; the user's stats and
// achievements are kept in memory, as the client keeps them while the game runs.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        static readonly Dictionary<string, int> intStats = new Dictionary<string, int>();
        static readonly Dictionary<string, float> floatStats = new Dictionary<string, float>();
        static readonly HashSet<string> achievements = new HashSet<string>();

        public static bool SetStat(string pchName, int nData)
        {
            intStats[pchName] = nData;
            return true;
        }

        public static bool SetStat(string pchName, float fData)
        {
            floatStats[pchName] = fData;
            return true;
        }

        /// <summary>False, with 0, for a stat never set.</summary>
        public static bool GetStat(string pchName, out int pData) => intStats.TryGetValue(pchName, out pData);

        public static bool GetStat(string pchName, out float pData) => floatStats.TryGetValue(pchName, out pData);

        public static bool SetAchievement(string pchName)
        {
            achievements.Add(pchName);
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = achievements.Contains(pchName);
            return true;
        }

        /// <summary>Sends the stats set to Steam's servers; here they are kept already, so the call succeeds.</summary>
        public static bool StoreStats() => true;

        /// <summary>Clears the user's stats, and the achievements too when asked (for the tests between runs).</summary>
        public static bool ResetAllStats(bool bAchievementsToo)
        {
            intStats.Clear();
            floatStats.Clear();
            if (bAchievementsToo)
            {
                achievements.Clear();
            }
            return true;
        }
    }
}
