/*
 * Caches leaderboard pages for four level brackets and keeps the local player's own entry for each
 * leaderboard type. On creation, RankingModule builds one RankingLevel per bracket. ReqRanking
 * sends a request, and S2CRanking rebuilds that bracket's list from the reply, pads it to ten rows
 * and notifies listeners through Context. The window then reads the list back through GetRankings,
 * which copies it into a scroll data source.
 */
using System.Collections.Generic;
using UnityEngine;
using IxneNo.Core;
using ZenroNor;
using CyvoTra;
using PelbeRa;

namespace DalleLio
{
    public class RankingLevel
    {
        public int Level { get; private set; }

        public Dictionary<int, List<RankingItem>> Rankings { get; private set; }

        public Dictionary<int, RankingItem> MyRankings { get; private set; }
        /// <summary>
        /// Time carried by the last ranking reply for this bracket; S2CRanking overwrites it on
        /// every reply.
        /// </summary>
        public double RankingTime;

        /// <summary>
        /// Brackets cover levels 10–36, 37–63, 64–90 and 91–99 for bracket numbers 1 to 4; any
        /// other bracket number accepts no level. For example, level 63 passes for bracket 2 and
        /// fails for bracket 3.
        /// </summary>
        public bool CheckRankingLevel(int level)
        {
            if (Level == 1)
                return level > 9 && level < 37;
            if (Level == 2)
                return level > 36 && level < 64;
            if (Level == 3)
                return level > 63 && level < 91;
            if (Level == 4)
                return level > 90 && level < 100;
            return false;
        }

        /// <summary>
        /// Creates one own-entry per distinct reward Type listed for this bracket, so S2CRanking
        /// can index MyRankings by type. A type with no reward row for this bracket gets no entry,
        /// and the indexer in S2CRanking throws for it.
        /// </summary>
        public RankingLevel(int level)
        {
            Level = level;
            Rankings = new Dictionary<int, List<RankingItem>>();
            MyRankings = new Dictionary<int, RankingItem>();
            List<RankingReward> allTable = DBManager.Instance.Tables.RankingRewards;
            foreach (RankingReward table in allTable)
            {
                if (table.Level == level)
                {
                    int type = (int)table.Type;
                    if (!MyRankings.ContainsKey(type))
                    {
                        MyRankings[type] = new RankingItem(level, type);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the data source contents with this type's list, keyed by rank text. Until the
        /// first reply for the type arrives, the source is left empty.
        /// </summary>
        public void GetRankingType(int type ,ScrollDataSource dataSource)
        {
            dataSource.Clear();
            List<RankingItem> list;
            if (Rankings.TryGetValue(type, out list))
            {
                foreach (RankingItem item in list)
                {
                    dataSource.AddOrUpdateItem(item.Rank.ToString(), item, false);
                }
            }
        }
    }

    public class RankingModule : BaseModule
    {
        /// <summary>
        /// Minimum Value1 per leaderboard type, indexed by type 1 to 5, with slot 0 fixed at zero.
        /// UpdateMyRanking hides the player's own row when the value is below it.
        /// </summary>
        public static readonly long[] RankingConditions = new long[6];

        public List<RankingLevel> RankingLevels
        {
            get;private set;
        }

        protected override void OnCreate()
        {
           
            RankingConditions[0] = 0;
            RankingConditions[1] = DBManager.Instance.Globals.MonsterForestLeaderboard1;
            RankingConditions[2] = DBManager.Instance.Globals.LianqiLeaderboard1;
            RankingConditions[3] = DBManager.Instance.Globals.LiandanLeaderboard1;
            RankingConditions[4] = DBManager.Instance.Globals.PrestigeLeaderboard1;
            RankingConditions[5] = (long)DBManager.Instance.Globals.CombatPowerLeaderboard1;
            RankingLevels = new List<RankingLevel>(); 
            // Bracket n is stored at index n-1; GetRankings and S2CRanking both subtract one from
            // the level to find it.
            RankingLevels.Add(new RankingLevel(1));
            RankingLevels.Add(new RankingLevel(2));
            RankingLevels.Add(new RankingLevel(3));
            RankingLevels.Add(new RankingLevel(4));
            AddNetEventHandler(eEvent.S2CRanking, S2CRanking);
        }
        public void GetRankings(ScrollDataSource dataSource,int level, int type)
        {
            RankingLevels[level-1].GetRankingType(type, dataSource);
        }

        /// <summary>
        /// Only sends the request. The cached list changes later, when the S2CRanking reply
        /// arrives.
        /// </summary>
        public void ReqRanking(int level, int type)
        {
            C2SRanking req = new C2SRanking();
            req.Level = level;
            req.Type = type;
            SendNetEvent(eEvent.C2SRanking, req);
        }

        protected void S2CRanking(ProtoMessage args)
        {
            S2CRanking data = args as S2CRanking;
            // data.Level must be 1 to 4 to select a bracket.
            RankingLevel level = RankingLevels[data.Level - 1];
            level.RankingTime = data.Time;
            List<RankingItem> rankingItems = null;
            if (!level.Rankings.TryGetValue(data.Type, out rankingItems))
            {
                rankingItems = new List<RankingItem>();
                level.Rankings.Add(data.Type, rankingItems);
            }

            // The own entry is reset to rank -1 with the server's MyRanking data. It only gets a
            // real rank if the player's name appears in the list below.
            RankingItem myRankingItem = level.MyRankings[data.Type];
            myRankingItem.Rank = -1;
            myRankingItem.Data = data.MyRanking;
            rankingItems.Clear();
            if (data.Items != null)
            {
                foreach (PelbeRa.RankingItem item in data.Items)
                {
                    RankingItem newItem = new RankingItem(data.Level, data.Type);
                    // Ranks follow list order, so the first item is rank 1.
                    newItem.Rank = rankingItems.Count + 1;
                    newItem.Data = item;
                    rankingItems.Add(newItem);
                    if (Context.Name == item.Name)
                    {
                        myRankingItem.Rank = newItem.Rank;
                        myRankingItem.Data = item;
                    }
                }
            }

            // Pads the list to ten rows with entries whose Data is null. For example, 3 returned
            // items leave ranks 4 to 10 as placeholders, while 12 items add none.
            while (rankingItems.Count < 10)
            {
                RankingItem newItem = new RankingItem(data.Level, data.Type);
                newItem.Rank = rankingItems.Count + 1;
                newItem.Data = null;
                rankingItems.Add(newItem);
            }

          
            // Sends no payload; listeners re-read the cached lists themselves.
            Context.SendEvent(eEvent.S2CRanking, null);
        }
    }
}
