/*
 * Stores red-dot counts by string key; unknown keys read as 0 and each update overwrites the
 * previous count rather than adding to it.
 */
using System.Collections.Generic;

namespace DalleLio
{
    /// <summary>
    /// 红点计数，按 eReddot 名字记录
    /// </summary>
    public static class ReddotManager
    {
        private static Dictionary<string, int> mReddots = new Dictionary<string, int>();

        public static void UpdateReddot(string key, int count)
        {
            mReddots[key] = count;
        }

        public static int GetReddot(string key)
        {
            int count;
            return mReddots.TryGetValue(key, out count) ? count : 0;
        }
    }
}
