/*
 * Builds one CiyuanItem per config row at creation, feeds server info replies into them, gates
 * enter requests, and shows result rewards. mUpdateCiyuan is a cursor that OnUpdate polls for
 * fresh info. Each info reply for the cursor's config moves the cursor to the next index, wrapping
 * around, so the entries are refreshed in turn. Info replies also restore Ticket and mark the red
 * dot dirty. CountReddot then merges the three Lilian tab counts into the main menu dot.
 */
using System;
using IxneNo.Core;
using CyvoTra;
using ZenroNor;
using Pb = PelbeRa;
using UnityEngine.UI;
using UnityEngine;

namespace DalleLio
{
    public class CiyuanModule : BaseModule
    {
        public TicketItem Ticket { get; private set; }
        private CiyuanItem mUpdateCiyuan;
        /// <summary>
        /// Each item's Index equals its position in this array, which S2CCiyuanInfo relies on when
        /// it steps the cursor.
        /// </summary>
        private FastArray<CiyuanItem> mCiyuans = new FastArray<CiyuanItem>(10);

        protected override void OnCreate()
        {
            // Ticket is given ReqAddCount as its callback for adding more count.
            Ticket = new TicketItem("Ticket").Build(DBManager.Instance.Globals.CiYuanSetting, ReqAddCount);
            InitCiyuans();
            AddNetEventHandler(eEvent.S2CCiyuanInfo, S2CCiyuanInfo);
            AddNetEventHandler(eEvent.S2CCiyuanResult, S2CCiyuanResult);
        }

        protected void InitCiyuans()
        {
            var list = DBManager.Instance.Tables.Ciyuans;
            int count = list.Count;
            for (int i = 0; i < count; ++i)
            {
                mCiyuans.Add(new CiyuanItem(list[i], i));
            }
            // Relies on the table having at least one row, because the polling cursor starts at
            // the first entry.
            mUpdateCiyuan = mCiyuans[0];
        }

        public void ReqAddCount()
        {
            this.SendNetEvent(eEvent.C2SAddCiyuanCount, new PelbeRa.C2SAddCiyuanCount());
        }

        public void GetCiyuanItems(ScrollDataSource dataSource)
        {
            FastArray<CiyuanItem> ciyuans = mCiyuans;
            int count = ciyuans.Count;
            for (int i = 0; i < count; i++)
            {
                var ciyuan = ciyuans[i];
                dataSource.AddOrUpdateItem(ciyuan.ConfigId.ToString(), ciyuan, false);
            }
        }

        /// <summary>
        /// Linear scan by ConfigId that returns null when no item matches.
        /// </summary>
        public CiyuanItem GetCiyuanItem(long id)
        {
            FastArray<CiyuanItem> ciyuans = mCiyuans;
            int count = ciyuans.Count;
            for (int i = 0; i < count; i++)
            {
                var ciyuan = ciyuans[i];
                if (ciyuan.ConfigId == id)
                    return ciyuan;
            }
            return null;
        }

        /// <summary>
        /// Checks run in order: item, remaining Ticket count, open window, config, and role state
        /// level. A failing count, window or level check shows a notice. A null item or null config
        /// returns false silently. Only when every check passes is C2SEnterCiyuan sent and true
        /// returned.
        /// </summary>
        public bool ReqEnterCiyuan(CiyuanItem ciyuan)
        {
            if (ciyuan != null)
            {
                if (Ticket.Remain > 0)
                {
                    long now = TimeHelper.Now;
                    // Both bounds are exclusive, so now equal to OpenTime or CloseTime counts as
                    // not open.
                    if (now > ciyuan.OpenTime && now < ciyuan.CloseTime)
                    {
                        var cfg = ciyuan.Cfg;
                        if (cfg != null)
                        {
                            RoleModule role = Context.GetComponent<RoleModule>();
                            if (cfg.States.Contains(role.StateLevel.Level1))
                            {
                                Pb.C2SEnterCiyuan req = new Pb.C2SEnterCiyuan();
                                req.ConfigId = cfg.Id;
                                SendNetEvent(eEvent.C2SEnterCiyuan, req);
                                return true;
                            }
                            else
                            {
                                GNotice.Show("当前境界无法进入该秘境");
                            }
                        }
                    }
                    else
                    {
                        // A time before CloseTime here means the entry has not opened yet;
                        // otherwise it has closed.
                        GNotice.Show(now < ciyuan.CloseTime ? "秘境尚未开启" : "秘境已关闭");
                    }
                }
                else
                {
                    GNotice.Show("剩余次数不足");
                }
            }
            return false;
        }

        public void ReqAttackPlayer(string target)
        {
            // A request that targets the player's own Gid is dropped without a notice.
            if(target != Context.Gid)
            {
                Pb.C2SAttackPlayer req = new Pb.C2SAttackPlayer();
                req.Target = target;
                SendNetEvent(eEvent.C2SAttackPlayer, req);
            }
        }

        private void S2CCiyuanInfo(Pb.ProtoMessage args)
        {
            Pb.S2CCiyuanInfo result = args as Pb.S2CCiyuanInfo;

            var items = mCiyuans;
            int count = items.Count;
            for (int i = 0; i < count; i++)
            {
                // Every item gets the message, but only the one with a matching ConfigId updates.
                items[i].Restore(result);
            }

            if (mUpdateCiyuan != null && mUpdateCiyuan.ConfigId == result.ConfigId)
            {
                // Only a reply for the cursor's own config moves the cursor. For example, with 3
                // items and the cursor at Index 2, the next cursor is (2 + 1) % 3 = 0.
                mUpdateCiyuan = items[(mUpdateCiyuan.Index + 1) % count];
            }

            Ticket.Restore(result.Ticket);
            NeedCountReddot = true;
            Context.SendEvent(eEvent.S2CCiyuanInfo);
        }

        private void S2CCiyuanResult(Pb.ProtoMessage args)
        {
            Pb.S2CCiyuanResult msg = args as Pb.S2CCiyuanResult;
            if(msg != null)
            {
                RewardData data = new RewardData();
                data.OnlyShow = true;
                data.Cost = msg.DoubleCost;
                data.Title = "奖励";
                // Comparing Killer with the player's name picks the kill text or the participation
                // text.
                data.Content = msg.Killer == Context.Name ? string.Format("您击败了{0}级秘境的守护妖兽,获得以下奖励",msg.Level) : string.Format("您参与了{0}级秘境,获得以下奖励", msg.Level);
                data.Rewards = BaseItem.CreateItems(msg.Rewards, eObtainWay.Drop);
                data.Btn2Label = "确认";
                // Confirm closes the reward window and then asks SceneModule to return home.
                data.Btn2Handler = delegate ()
                {
                    Gui.CloseWindow(eUIWindow.RewardShow);
                    Context.GetComponent<SceneModule>().ReqBackHome();
                };
                Gui.OpenWindow(eUIWindow.RewardShow, data);
            }
        }

        protected void CheckCiyuanUpdate()
        {
            if (Context.Data != null)
            {
                // Polls only the current cursor entry, and only while Context.Data is set.
                mUpdateCiyuan.CheckUpdate();
            }
        }

        protected override void CountReddot()
        {
            int count1 = ReddotManager.GetReddot(eReddot.Lilian_Tab1.ToString());
            int count2 = ReddotManager.GetReddot(eReddot.Lilian_Tab2.ToString());
            // count3 is only ever 0 or 1, because the loop stops at the first entry that
            // qualifies.
            int count3 = 0;
            if (Ticket.Remain > 0)
            {
                long level1 = Context.GetComponent<RoleModule>().StateLevel.Level1;
                var now = TimeHelper.Now;
                FastArray<CiyuanItem> ciyuans = mCiyuans;
                int count = ciyuans.Count;
                for (int i = 0; i < count; i++)
                {
                    var ciyuan = ciyuans[i];
                    // An entry qualifies if its CloseTime has not passed and the role's Level1 is
                    // in its States. The open time is not checked, so an upcoming entry also
                    // counts.
                    if(now < ciyuan.CloseTime)
                    {
                        if (ciyuan.Cfg.States.Contains(level1))
                        {
                            ++count3;
                            break;
                        }
                    }
                }
            }

            ReddotManager.UpdateReddot(eReddot.Lilian_Tab3.ToString(), count3);
            // Tab 1 and tab 2 counts are read back from ReddotManager, and the main menu dot shows
            // the sum of all three tabs.
            ReddotManager.UpdateReddot(eReddot.MainMenu_Lilian.ToString(), count1 + count2 + count3);
        }

        protected override void OnUpdate(float deltaTime)
        {
            // Updates the red dot first, then polls the cursor entry.
            TryCountReddot();
            CheckCiyuanUpdate();
        }
    }
}
