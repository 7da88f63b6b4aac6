/*
 * Defines the data that alert windows carry and the windows that show it. UIAlert reads an
 * AlertData from Data when shown, fills its labels and lays out one or two buttons; a click runs
 * the matching handler and then closes the window. UIAlertCostItem adds a cost line on top of
 * that. UIAlertDie and UIAlertRelive are countdown windows: the first returns home by itself after
 * a deadline, and the second counts down to a revive time read from a role context and sends
 * revive or leave requests on click.
 */
using System;
using IxneNo.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DalleLio
{
    /// <summary>
    /// Holds the labels and handlers for a generic alert; an empty CancelLabel means only a confirm
    /// button is shown, and null handlers are skipped on click.
    /// </summary>
    public class AlertData
    {
        public string Title;
        public string Content;
        public string ConfirmLabel;
        public string CancelLabel;
        public Action ConfirmHandler;
        public Action CancelHandler;
    }
    public class UIAlert : UIWindow
    {
        protected override void OnShow()
        {
            base.OnShow();
            AlertData data = Data as AlertData;
            if (data != null)
            {
                Text lbTitle = GetVariable<Text>("lbTitle");
                Text lbContent = GetVariable<Text>("lbContent");
                Text lbConfirm = GetVariable<Text>("lbConfirm");
                Text lbCancel = GetVariable<Text>("lbCancel");

                // With no cancel label, the confirm button's parent is centred at x 0 and the
                // cancel button's parent is hidden; with one, confirm sits at x 125 and cancel is
                // shown, with y staying 70 in both cases.
                bool isOnlyConfirm = string.IsNullOrEmpty(data.CancelLabel);

                if (lbTitle)
                {
                    lbTitle.text = data.Title;
                }
                if (lbContent)
                {
                    lbContent.text = data.Content;
                }
                if (lbConfirm)
                {
                    RectTransform rect = lbConfirm.transform.parent as RectTransform;
                    lbConfirm.text = data.ConfirmLabel;
                    rect.anchoredPosition = new Vector2(isOnlyConfirm ? 0 : 125, 70);
                }
                if (lbCancel)
                {
                    if (isOnlyConfirm)
                    {
                        lbCancel.transform.parent.gameObject.SetActive(false);
                    }
                    else
                    {
                        lbCancel.text = data.CancelLabel;
                        lbCancel.transform.parent.gameObject.SetActive(true);
                    }
                }
            }
        }

        protected override void OnClick(UIEventHandler sender)
        {
            AlertData data = Data as AlertData;
            if (data != null)
            {
                if (sender.ClickEvent == "Confirm")
                {
                    // The handler runs before Close, so a handler that opens another window does
                    // so while this alert is still open.
                    if (data.ConfirmHandler != null)
                    {
                        data.ConfirmHandler();
                    }
                    Close(false);
                }
                else if (sender.ClickEvent == "Cancel")
                {
                    if (data.CancelHandler != null)
                    {
                        data.CancelHandler();
                    }
                    Close(false);
                }
            }
        }
    }

    /// <summary>
    /// Adds a cost amount and an item id to the alert data; UIAlertCostItem displays only Cost.
    /// </summary>
    public class AlertCostData : AlertData
    {
        public long Cost;
        public long CostItem;
    }

    public class UIAlertCostItem : UIAlert
    {
        protected override void OnShow()
        {
            base.OnShow();
            AlertCostData data = Data as AlertCostData;
            if (data != null)
            {
                GetVariable<Text>("lbCost").text = data.Cost + "";
            }
        }
    }

    public class UIAlertDie : UIWindow
    {
        protected Text mTimer;
        protected double mExitTime;
        protected override void OnShow()
        {
            mTimer = GetVariable<Text>("lbTimer");
            // The deadline is set 5000 units of TimeHelper.Now ahead; OnUpdate divides the
            // remainder by 1000, so the label starts at 5.
            mExitTime = TimeHelper.Now + 5000;
        }
        protected override void OnUpdate(float deltaTime)
        {
            // The remainder rounds to the nearest whole number, so 2.4 shows 2; once it reaches
            // zero the window closes and requests a return home, the same as pressing Exit.
            double sub = (mExitTime - TimeHelper.Now) / 1000;
            if (sub > 0)
            {
                if (mTimer)
                {
                    mTimer.text = Mathf.RoundToInt((float)sub) + "";
                }
            }
            else
            {
                Close(false);
                LocalPlayer.GetComponent<SceneModule>(true).ReqBackHome();
            }
        }
        protected override void OnClick(UIEventHandler sender)
        {
            if (sender.ClickEvent == "Exit")
            {
                Close(false);
                LocalPlayer.GetComponent<SceneModule>(true).ReqBackHome();
            }
        }
    }

     /// <summary>
     /// Holds the killer's name, the revive moment on the role's scene clock, the cost to revive
     /// now and a reference to the role; UIAlertRelive resolves Role on every frame.
     /// </summary>
     public class ReliveData
    {
        public string Killer;
        public double ReliveTime;
        public int ReliveCost;
        public CtxReference<RoleContext> Role;
    }

    public class UIAlertRelive : UIWindow
    {
        protected Text mTimer;
        protected override void OnShow()
        {
            mTimer = GetVariable<Text>("lbTimer");
            ReliveData data = Data as ReliveData;
            if (data != null)
            {
                Text lbInfo = GetVariable<Text>("lbInfo");
                Text lbCost = GetVariable<Text>("lbCost");
                lbCost.text = data.ReliveCost + "";
                // A null killer prints as an empty name in the message.
                lbInfo.text = string.Format("您已被{0}击败,正在复活中", data.Killer == null ? "" : data.Killer);
            }       
        }
        protected override void OnUpdate(float deltaTime)
        {
            ReliveData data = Data as ReliveData;
            if (data != null)
            {
                RoleContext roleContext = data.Role.Reference;
                // When the role reference no longer resolves, the window closes itself.
                if (roleContext == null)
                {
                    Close(false);
                }
                else
                {
                    // ReliveTime and SceneTime are subtracted directly, so they must share one
                    // clock; once the difference is zero or less, the label keeps its last value.
                    double overTime = data.ReliveTime - roleContext.SceneTime;
                    if (overTime > 0)
                    {
                        if (mTimer)
                        {
                            mTimer.text = Mathf.RoundToInt((float)overTime) + "";
                        }
                    }
                }
            }
        }
        protected override void OnClick(UIEventHandler sender)
        {
            ReliveData data = Data as ReliveData;
            if (data != null)
            {
                RoleContext roleContext = data.Role.Reference;
                if (roleContext != null)
                {
                    // Neither button closes this window here: ReliveNow sends the role's Gid to
                    // the server, and Exit requests a return home. Clicks are ignored while the
                    // role reference is unresolved.
                    if (sender.ClickEvent == "ReliveNow")
                    {
                        PelbeRa.C2SReliveNow msg = new PelbeRa.C2SReliveNow();
                        msg.RoleId = data.Role.Gid;
                        LocalPlayer.SendNetEvent(eEvent.C2SReliveNow, msg);
                    }
                    else if (sender.ClickEvent == "Exit")
                    {
                        LocalPlayer.GetComponent<SceneModule>(true).ReqBackHome();
                    }
                }
        
            }
        }
    }
}
