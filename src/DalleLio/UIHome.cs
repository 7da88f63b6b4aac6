/*
 * Home screen window that attaches the top bar component at creation and maps each click event
 * name to opening a window. The tower is the only entry with a condition, a minimum role level.
 */
using IxneNo.Core;
using PelbeRa;
using ZenroNor;
using CyvoTra;
using UnityEngine.UI;
using UnityEngine;

namespace DalleLio
{
    public class UIHome : UIWindow
    {
        protected override void OnCreate()
        {
            Node.AddComponent<UIWindowTop>();
        }

        protected override void OnClick(UIEventHandler sender)
        {
            if (sender.ClickEvent == "ClickCave")
            {
                Gui.OpenWindow(eUIWindow.Cave, null, true);
            }
            else if (sender.ClickEvent == "ClickMail")
            {
                Gui.OpenWindow(eUIWindow.Mail, null, true);
            }
            else if (sender.ClickEvent == "ClickTower")
            {
                RoleModule role = LocalPlayer.GetComponent<RoleModule>();
                // Below role Level 5, a notice shows the state name for level 5 and the window is
                // not opened.
                if(role.Level < 5)
                {
                    GNotice.Show("达到" + TextHelper.GetStateLevelName(DBManager.Instance.FindStateByLevel(5)) + "开启功能");
                }
                else
                {
                    Gui.OpenWindow(eUIWindow.Tower, null, true);
                }
            }
            else if (sender.ClickEvent == "ClickLilian")
            {
                // Lilian and Ranking are opened with only the window id, unlike the other entries.
                Gui.OpenWindow(eUIWindow.Lilian);
            }
            else if (sender.ClickEvent == "ClickRanking")
            {
                Gui.OpenWindow(eUIWindow.Ranking);
            }
            else if (sender.ClickEvent == "ClickCollectLS")
            {
                Gui.OpenWindow(eUIWindow.CollectLS, null, true);
            }
            else if (sender.ClickEvent == "ClickWanbaolou")
            {
                Gui.OpenWindow(eUIWindow.Wanbaolou, null, true);
            }
        }
    }
}
