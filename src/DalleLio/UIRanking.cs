/*
 * Runs the leaderboard window, which has one tab row for the level bracket and one for the
 * leaderboard type, each tab carrying its number in ExtraData. OnShow wires both rows, then
 * selects the bracket matching the player's level and the first type. Each tab change goes through
 * ChangeScrollView, which updates the tip text and requests the ranking. The reply arrives later
 * as the S2CRanking player event, and UpdateView then fills the scroll list and the player's
 * own-rank panel from RankingModule's cache.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using IxneNo.Core;
using PelbeRa;
using CyvoTra;
using ZenroNor;

namespace DalleLio
{
    public class UIRanking : UIWindow
    {
        private UIScrollView mScrollView;
        private ScrollDataSource mDataSource;
        /// <summary>
        /// Currently selected bracket and type tabs. OnHide clears both, so the clicks made by the
        /// next OnShow count as changes and send a fresh request.
        /// </summary>
        private UITabButton mTabButton1;
        private UITabButton mTabButton2;

        protected override void OnCreate()
        {
            Node.AddComponent<UIWindowBg>().SetOwner(this);
        }

        protected override void AddPlayerEventHandlers()
        {
            // Listens for the event that RankingModule raises after it has rebuilt a list.
            AddPlayerEventHandler(eEvent.S2CRanking, S2CRanking);

        }

        protected override void OnShow()
        {
            int level = LocalPlayer.GetComponent<RoleModule>().Level;
            UIEventHandler btnGainReward = GetVariable<UIEventHandler>("BtnGainReward");
            UITabButton[] tabButtons1 = GetVariable<RectTransform>("TabButtons1").GetComponentsInChildren<UITabButton>();
            UITabButton[] tabButtons2 = GetVariable<RectTransform>("TabButtons2").GetComponentsInChildren<UITabButton>();
            for (int i = 0; i < tabButtons1.Length; ++i)
            {
                tabButtons1[i].ClickHandler = OnClickTabButton1;
            }
            for (int i = 0; i < tabButtons2.Length; ++i)
            {
                tabButtons2[i].ClickHandler = OnClickTabButton2;
            }
            // The data source is created once and kept across shows; only the scroll view is
            // reattached on each show.
            if (mDataSource == null)
            {
                mDataSource = new ScrollDataSource();
                mDataSource.InitScrollItem(typeof(UIRankingItem), "RankingItem", "UI/Ranking/RankingItem");
            }

            mScrollView = GetVariable<UIScrollView>("ScrollView");
            mScrollView.UpdateDataSource(mDataSource);
         
            // Picks the bracket tab from the player's level. For example, level 50 is above 36 but
            // not above 63, so it gets index 1. Any level of 36 or less, including levels below
            // 10, gets index 0.
            int index = 0;
           
            if (level > 90)
            {
                index = 3;
            }
            else if (level > 63)
            {
                index = 2;
            }
            else if (level > 36)
            {
                index = 1;
            }
            // The bracket is selected first; with no type tab yet, ChangeScrollView does nothing.
            // The type click that follows then sends the single request.
            OnClickTabButton1(tabButtons1[index]);
            OnClickTabButton2(tabButtons2[0]);
        }

        protected override void OnHide()
        {
            // Deselects and forgets both tabs and detaches the scroll view before the base hide
            // runs.
            if (mTabButton1)
            {
                mTabButton1.SetState(false);
                mTabButton1 = null;
            }
            if (mTabButton2)
            {
                mTabButton2.SetState(false);
                mTabButton2 = null;
            }

            if (mScrollView)
            {
                mScrollView.RemoveDataSource();
                mScrollView = null;
            }
            base.OnHide();
        }

        private void OnClickTabButton1(UIEventHandler sender)
        {
            // Ignores senders that are not tabs and repeat clicks on the selected tab, so
            // re-clicking sends no duplicate request.
            if (sender is UITabButton)
            {
                if (sender != mTabButton1)
                {
                    if (mTabButton1)
                    {
                        mTabButton1.SetState(false);
                    }
                    mTabButton1 = sender as UITabButton;
                    if (mTabButton1)
                    {
                        mTabButton1.SetState(true);
                    }

                    ChangeScrollView();
                }
            }
        }

        private void OnClickTabButton2(UIEventHandler sender)
        {
            // Same rules as the bracket row, applied to the type row.
            if (sender is UITabButton)
            {
                if (sender != mTabButton2)
                {
                    if (mTabButton2)
                    {
                        mTabButton2.SetState(false);
                    }
                    mTabButton2 = sender as UITabButton;
                    if (mTabButton2)
                    {
                        mTabButton2.SetState(true);
                    }

                    ChangeScrollView();
                }
            }
        }

        private void ChangeScrollView()
        {
            // Needs both tabs selected. Bracket numbers 1 to 3 name the state range of their
            // levels, and any other number uses levels 91 to 99.
            if (mTabButton1 && mTabButton2)
            {
                int level = int.Parse(mTabButton1.ExtraData);
                int type = int.Parse(mTabButton2.ExtraData);
                Text lbTips = GetVariable<Text>("lbTips");
                long value = 0;
                string lowLevel = "";
                string highLevel = "";
                if (level == 1)
                {
                  lowLevel= TextHelper.GetStateLevelName(DBManager.Instance.FindStateByLevel(10));
                    highLevel= TextHelper.GetStateLevelName(DBManager.Instance.FindStateByLevel(36));
                    
                }
                else if(level == 2)
                {
                    lowLevel = TextHelper.GetStateLevelName(DBManager.Instance.FindStateByLevel(37));
                    highLevel = TextHelper.GetStateLevelName(DBManager.Instance.FindStateByLevel(63));
                }
                else if (level == 3)
                {
                    lowLevel = TextHelper.GetStateLevelName(DBManager.Instance.FindStateByLevel(64));
                    highLevel = TextHelper.GetStateLevelName(DBManager.Instance.FindStateByLevel(90));
                }
                else
                {
                    lowLevel = TextHelper.GetStateLevelName(DBManager.Instance.FindStateByLevel(91));
                    highLevel = TextHelper.GetStateLevelName(DBManager.Instance.FindStateByLevel(99));
                }
                // The thresholds match RankingModule.RankingConditions; a type outside 1 to 5
                // leaves the value at 0.
                if (type == 1)
                    value = DBManager.Instance.Globals.MonsterForestLeaderboard1;
                else if(type == 2)
                    value = DBManager.Instance.Globals.LianqiLeaderboard1;
                else if (type == 3)
                    value = DBManager.Instance.Globals.LiandanLeaderboard1;
                else if (type == 4)
                    value = DBManager.Instance.Globals.PrestigeLeaderboard1;
                else if (type == 5)
                    value = (long)DBManager.Instance.Globals.CombatPowerLeaderboard1;
                // The tip text id is 16200 plus the type; for example, type 3 uses 16203. It is
                // filled with the low state name, the high state name, the threshold and 0.
                lbTips.text = string.Format(Multilingual.GetText(16200 + type), lowLevel,highLevel,value,0);

                // The list is not refreshed here; the refresh comes when the reply event reaches
                // S2CRanking.
                LocalPlayer.AddComponent<RankingModule>().ReqRanking(level, type);
            }

        }
        /// <summary>
        /// Any ranking reply refreshes the view for the tabs selected now, not for the level and
        /// type the reply carried.
        /// </summary>
        protected void S2CRanking(object args)
        {
            UpdateView();
        }

        protected void UpdateView()
        {
            if (mTabButton1 && mTabButton2)
            {
                RankingModule rankingModule = LocalPlayer.AddComponent<RankingModule>();
                int level = int.Parse(mTabButton1.ExtraData);
                int type = int.Parse(mTabButton2.ExtraData);
                rankingModule.GetRankings(mDataSource,level, type);
                UpdateMyRanking(level, type);
            }

        }
        /// <summary>
        /// Moves only the bottom edge of the tab view; the left offset stays at 20.
        /// </summary>
        protected void SetTabViewBottom(float value)
        {
            RectTransform tabViewRoot = GetVariable<RectTransform>("TabViewRoot");
            if (tabViewRoot)
            {
                tabViewRoot.offsetMin = new Vector2(20, value);
            }

        }

        /// <summary>
        /// The player's own row appears only when all three conditions hold: the player's level
        /// falls in this bracket, the server sent own data, and Value1 reaches the type's
        /// threshold. For example, a threshold of 1000 with Value1 800 hides it.
        /// </summary>
        protected void UpdateMyRanking(int level, int type)
        {

            RankingModule module = LocalPlayer.AddComponent<RankingModule>();
           List<RankingLevel> rankingLevels = module.RankingLevels;
            RankingLevel rankingLevel = rankingLevels[level - 1];
            bool inBracket= rankingLevel.CheckRankingLevel(LocalPlayer.AddComponent<RoleModule>().Level);
            RankingItem myRankingItem = null;
            rankingLevel.MyRankings.TryGetValue(type, out myRankingItem);
            if(!inBracket||myRankingItem.Data==null|| myRankingItem.Data.Value1 < RankingModule.RankingConditions[type])
            {
                myRankingItem = null;
            }
            // The tab view's bottom sits at 110 without the own row and at 310 to leave room for
            // it.
            SetTabViewBottom(myRankingItem == null ? 110 : 310);
            NodeView nodeMyRanking = GetVariable<NodeView>("MyRanking");
            if (nodeMyRanking)
            {
                if(myRankingItem != null)
                {
                    nodeMyRanking.gameObject.SetActive(true);
                    Text lbInfo = nodeMyRanking.GetVariableAs<Text>("lbInfo");
                    Text lbRank = nodeMyRanking.GetVariableAs<Text>("lbRank");
                    // A rank of 0 or less, such as the -1 kept when the player's name is not in
                    // the list, shows the off-list text.
                    lbRank.text = myRankingItem.Rank <= 0? "未上榜": myRankingItem.Rank.ToString() ;
                    
                    // Uses the same 16400-plus-type text as the list rows.
                    lbInfo.text = string.Format(Multilingual.GetText(16400 + myRankingItem.Type), myRankingItem.Data.Value1);


                }
                else
                {
                    nodeMyRanking.gameObject.SetActive(false);
                }
            }

        }
            
    }
}
