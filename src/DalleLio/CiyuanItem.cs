/*
 * Holds one row of the Ciyuan config table together with the open time, close time and player
 * count the server reports for it, plus a reward preview built once at construction. Restore
 * applies a server info message only when its ConfigId matches this item. The two check methods
 * throttle info requests through the shared mLastCheckTime.
 */
using System;
using IxneNo.Core;
using CyvoTra;
using Pb = PelbeRa;
using UnityEngine.UI;
using UnityEngine;

namespace DalleLio
{
    public class CiyuanItem
    {
        public int Index { get; private set; }
        public Ciyuan Cfg { get; private set; }
        public long ConfigId { get { return Cfg.Id; } }
        public long OpenTime { get;private set; }
        public long CloseTime { get; private set; }
        public int PlayerCount { get; private set; }
        public BaseItem[] RewardPreview { get; private set; }

        private double mLastCheckTime;

        public CiyuanItem(Ciyuan cfg, int index)
        {
            // Drop3 entries come before Drop1 entries in the preview list.
            var drops = new System.Collections.Generic.List<string>(cfg.Drop3);
            drops.AddRange(cfg.Drop1);
            RewardPreview = BaseItem.CreateArray(drops, eObtainWay.Drop);

            Cfg = cfg;
            Index = index;
        }

        public void Restore(PelbeRa.S2CCiyuanInfo data)
        {
            // Messages for other configs are ignored, so the module can pass one message to every
            // item.
            if(data.ConfigId == ConfigId)
            {
                OpenTime = data.OpenTime;
                CloseTime = data.CloseTime;
                PlayerCount = data.PlayerCount;
            }
        }

        public void CheckUpdate(double checkInterval = 5000.0)
        {
            var now = TimeHelper.Now;
            // Sends only once now has reached both OpenTime and CloseTime. For example, with
            // OpenTime 100, CloseTime 200 and now 150, it returns here.
            if(now < OpenTime || now < CloseTime)
                return;

            // Compares a raw difference of TimeHelper.Now values against checkInterval (default
            // 5000), whereas CheckUpdatePlayer measures with SecondsSince.
            if(now - mLastCheckTime > checkInterval)
            {
                mLastCheckTime = now;
                var msg = new PelbeRa.C2SCiyuanInfo();
                msg.ConfigId = ConfigId;
                GApp.Player.SendNetEvent(eEvent.C2SCiyuanInfo, msg);
            }
        }

        public void CheckUpdatePlayer(double checkInterval = 5.0)
        {
            // Shares mLastCheckTime with CheckUpdate, so a request from either one resets the
            // other's interval too.
            if(TimeHelper.SecondsSince(mLastCheckTime) > checkInterval)
            {
                mLastCheckTime = TimeHelper.Now;
                var msg = new PelbeRa.C2SCiyuanInfo();
                msg.ConfigId = ConfigId;
                GApp.Player.SendNetEvent(eEvent.C2SCiyuanInfo, msg);
            }
        }
    }
}
