/*
 * Combat overlay for the tower. It counts down the remaining time and shows whether each of three
 * buffs is active. On show it takes the current scene controller and the time limit, resets the
 * buff labels, and asks TowerModule for the buff state. The S2CTowerBuffs event then sets the
 * labels from a bit mask. Clicking a buff shows its description, as a plain alert when it is
 * active or as a cost confirmation that requests activation otherwise.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using IxneNo.Core;
using ZenroNor;
using CyvoTra;
using PelbeRa;
using UnityEngine.EventSystems;

namespace DalleLio
{
    public class UITowerCombat : UIWindow
    {
        /// <summary>
        /// Captured on show. OnUpdate subtracts its SinceStartCombat from mTotalTime.
        /// </summary>
        private ISceneController mScene;
        private double mTotalTime = 0;

        Text mTimerText;

        protected override void OnCreate()
        {
            Node.AddComponent<UIWindowTop>();
        }
        protected override void AddPlayerEventHandlers()
        {
            AddPlayerEventHandler(eEvent.S2CTowerBuffs, S2CTowerBuffs);
        }
        protected override void OnShow()
        {
            base.OnShow();

            mScene = LocalPlayer.GetComponent<SceneModule>(true).CurScene.Controller;

            // The global value is multiplied by 60. For example, 15 gives 900.
            mTotalTime = Singleton<DBManager>.Instance.Globals.TimeTowerTimes * 60;

            mTimerText = GetVariable<Text>("lbRemainTime");

            GetVariable<Text>("lbBuffStatus1").text = "未激活";
            GetVariable<Text>("lbBuffStatus2").text = "未激活";
            GetVariable<Text>("lbBuffStatus3").text = "未激活";

            LocalPlayer.GetComponent<TowerModule>(true).C2STowerBuffs();
        }
        protected override void OnClick(UIEventHandler sender)
        {
            if (sender.ClickEvent == "ClickBuff")
            {
                // ExtraData holds the buff index as an integer.
                AlertActiveBuff(int.Parse(sender.ExtraData));
            }
        }
        protected void AlertActiveBuff(int index)
        {
            TowerModule towerModule = LocalPlayer.GetComponent<TowerModule>(true);
            // A buff that is already active only shows its description, with no cost.
            if(towerModule.Buffs.ContainsValue(index))
            {
                AlertData data = new AlertData();
                data.Title = "提示";
                if (index == 1)
                {
                    // Buff 1's text takes two values and buffs 2 and 3 take one each. All are
                    // shown as whole percentages, with the cast truncating, so 0.255 becomes 25.
                    List<double> ret = Singleton<DBManager>.Instance.Globals.TimeTowerBuff1;
                    data.Content = string.Format(Multilingual.GetText(4020), (int)(ret[0] * 100), (int)(ret[1] * 100));
                }
                else if (index == 2)
                {
                    double ret = Singleton<DBManager>.Instance.Globals.TimeTowerBuff2;
                    data.Content = string.Format(Multilingual.GetText(4024), (int)(ret * 100));
                }
                else
                {
                    double ret = Singleton<DBManager>.Instance.Globals.TimeTowerBuff3;
                    data.Content = string.Format(Multilingual.GetText(4022), (int)(ret * 100));
                }
                data.ConfirmLabel = "确认";
                Gui.OpenWindow(eUIWindow.Alert, data);
                return;
            }

            // Any index other than 1 or 2 is treated as buff 3, both here and above.
            AlertCostData costData = new AlertCostData();
            costData.Title = "提示";
            if (index == 1)
            {
                List<double> ret = Singleton<DBManager>.Instance.Globals.TimeTowerBuff1;
                costData.Cost = Singleton<DBManager>.Instance.Globals.TimeTowerBuff1Cost;
                costData.Content = string.Format(Multilingual.GetText(4020), (int)(ret[0] * 100), (int)(ret[1] * 100));
            }
            else if(index == 2)
            {
                double ret = Singleton<DBManager>.Instance.Globals.TimeTowerBuff2;
                costData.Cost = Singleton<DBManager>.Instance.Globals.TimeTowerBuff2Cost;
                costData.Content = string.Format(Multilingual.GetText(4024), (int)(ret * 100));
            }
            else
            {
                double ret = Singleton<DBManager>.Instance.Globals.TimeTowerBuff3;
                costData.Cost = Singleton<DBManager>.Instance.Globals.TimeTowerBuff3Cost;
                costData.Content = string.Format(Multilingual.GetText(4022), (int)(ret * 100));
            }
            costData.CancelLabel = "取消";
            costData.ConfirmLabel = "确认";
            costData.ConfirmHandler = () =>
            {
                // Only sends the request; the label change waits for the S2CTowerBuffs event.
                towerModule.ReqActiveBuff(index);
            };
            costData.CancelHandler = () => { };
            Gui.OpenWindow(eUIWindow.AlertCostItem, costData);
        }
        protected void S2CTowerBuffs(object args)
        {
            BitMask mask = args as BitMask;
            // Each label reflects one bit value, 1 to 3, from the mask.
            GetVariable<Text>("lbBuffStatus1").text = mask.ContainsValue(1) ? "已激活" : "未激活";
            GetVariable<Text>("lbBuffStatus2").text = mask.ContainsValue(2) ? "已激活" : "未激活";
            GetVariable<Text>("lbBuffStatus3").text = mask.ContainsValue(3) ? "已激活" : "未激活";
        }
        protected override void OnUpdate(float deltaTime)
        {
            if (mTimerText)
            {
                // Never shows negative time: at or past the limit, the label shows zeros.
                double remain = mTotalTime - mScene.SinceStartCombat;
                if (remain > 0)
                {
                    mTimerText.text = TimeHelper.GetTimeText(remain);
                }
                else
                {
                    mTimerText.text = "00:00:00";
                }
            }
        }
    }
}
