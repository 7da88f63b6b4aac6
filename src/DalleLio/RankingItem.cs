/*
 * Holds one ranking entry: a level and type fixed at construction, plus an assignable rank and
 * server data.
 */
using System;

namespace DalleLio
{
    public class RankingItem
    {
        public int Rank;
        public int Level { get; private set; }
        public int Type { get; private set; }
        public PelbeRa.RankingItem Data;

        public RankingItem(int level, int type)
        {
            Level = level;
            Type = type;
        }
    }
}
