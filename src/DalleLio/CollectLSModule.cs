/*
 * Tracks the daily collect count and the cooldown, and sends collect requests. A 60-second
 * cooldown from LastCollectTime and the CollectionTimes limit gate both the requests and the red
 * dot. A type 2 collect takes two steps. The server's Status 1 reply carries an order, and the
 * module then starts a video through AdModule. When the video completes, the order moves to
 * mPaidOrder, and CheckPaidOrder resends it with Status 2 every five seconds until a later reply
 * clears it.
 */
using System;
using IxneNo.Core;
using PelbeRa;
using ZenroNor;
using Pb = PelbeRa;
using CyvoTra;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DalleLio
{
    public class CollectLSModule : BaseModule, IWatchVideoRequest
    {
        public long AdPosition { get { return 1; } }
        private long mLastCheckPaidOrder;
        private string mReqOrder;
        private string mPaidOrder;

        public int CollectCount { get; private set; }
        public double LastCollectTime { get; private set; }
        public double LastRecoverTime { get; private set; }

        protected override void OnCreate()
        {
            AddNetEventHandler(eEvent.S2CCollectLSInfo, S2CCollectLSInfo);
            AddNetEventHandler(eEvent.S2CCollectLS, S2CCollectLS);
        }

        protected void S2CCollectLSInfo(ProtoMessage args)
        {
            var msg = args as PelbeRa.S2CCollectLSInfo;
            
            CollectCount = msg.CollectCount;
            LastCollectTime = msg.LastCollectTime;
            LastRecoverTime = msg.LastRecoverTime;
            Context.SendEvent(eEvent.S2CCollectLSInfo, msg);

            NeedCountReddot = true;
            // True only when the last collect was under 60 seconds ago and the limit is not
            // reached. OnUpdate then refreshes the info once that cooldown ends. For example, a
            // collect 20 seconds ago with 3 of 5 uses taken gives true.
            mCheckTime = TimeHelper.SecondsSince(LastCollectTime) < 60 && CollectCount < DBManager.Instance.Globals.CollectionTimes;
        }

        protected override void OnPlayerLogin(object args)
        {
            ReqCollectLSInfo();
        }

        public void ReqCollectLSInfo()
        {
            SendNetEvent(eEvent.C2SCollectLSInfo, new C2SCollectLSInfo());
        }

        public void ReqCollect(int type)
        {
            if(TimeHelper.SecondsSince(LastCollectTime) > 60)
            {
                if (CollectCount < DBManager.Instance.Globals.CollectionTimes)
                {
                    // LastCollectTime is set before any reply arrives, so the cooldown starts at
                    // once and repeat clicks are refused.
                    LastCollectTime = TimeHelper.Now;
                    C2SCollectLS msg = new C2SCollectLS();
                    msg.Type = type;
                    msg.Status =1;
                    msg.Order = "";
                    SendNetEvent(eEvent.C2SCollectLS, msg);
                }
                else
                {
                    GNotice.Show("已达每日上限");
                }
            }
            else
            {
                GNotice.Show("冷却中");
            }
        }

        protected void S2CCollectLS(ProtoMessage args)
        {
            var msg = args as PelbeRa.S2CCollectLS;
            // A type 2 reply with Status 1 starts the video step. Any other type 2 status ends the
            // paid order, and other types only show a notice.
            if (msg.Type == 2)
            {
                if (msg.Status == 1)
                {
                    mReqOrder = msg.Order;
                    var adModule = Context.AddComponent<AdModule>();
                    // Passes this module as the request, so the outcome comes back through
                    // OnWatchVideoResult.
                    adModule.WatchVideo(this);
                }
                else
                {
                    mPaidOrder = null;
                    GNotice.Show("采集成功");
                }
            }
            else
            {
                GNotice.Show("采集成功");
            }
        }

        public void OnWatchVideoResult(eWatchVideoResult result)
        {
            if (result == eWatchVideoResult.Complete)
            {
                // A completed video restarts the cooldown. Zeroing mLastCheckPaidOrder lets
                // CheckPaidOrder send on its next run instead of waiting five seconds. Any other
                // result leaves mReqOrder as is and sends nothing.
                LastCollectTime = TimeHelper.Now;
                mLastCheckPaidOrder = 0;
                mPaidOrder = mReqOrder;
                mReqOrder = null;
            }
        }

        protected void CheckPaidOrder()
        {
            if(!string.IsNullOrEmpty(mPaidOrder))
            {
                // Resends at most every five seconds until a type 2 reply with a status other than
                // 1 sets mPaidOrder to null.
                if(TimeHelper.SecondsSince(mLastCheckPaidOrder) > 5)
                {
                    mLastCheckPaidOrder = TimeHelper.Now;
                    C2SCollectLS msg = new C2SCollectLS();
                    msg.Type = 2;
                    msg.Status = 2;
                    msg.Order = mPaidOrder;
                    SendNetEvent(eEvent.C2SCollectLS, msg);
                }
            }
        }

        bool mCheckTime = false;
        protected override void CountReddot()
        {
            int count = 0;
            // Uses the same cooldown and limit tests as ReqCollect, so the dot is 1 exactly when a
            // collect would be accepted locally.
            if(TimeHelper.SecondsSince(LastCollectTime) > 60)
            {
                if (CollectCount < DBManager.Instance.Globals.CollectionTimes)
                {
                    count++;
                }
            }
            ReddotManager.UpdateReddot(eReddot.MainMenu_Cailingshi.ToString(), count);
        }

        protected override void OnUpdate(float deltaTime)
        {
            if(Context.Data != null)
            {
                // Runs once per info reply, because the flag is cleared before the refresh
                // request.
                if (mCheckTime && TimeHelper.SecondsSince(LastCollectTime) > 60)
                {
                    mCheckTime = false;
                    if (CollectCount < DBManager.Instance.Globals.CollectionTimes)
                    {
                        ReqCollectLSInfo();
                    }
                }
                CheckPaidOrder();
                TryCountReddot();
            }
        }
    }
}
