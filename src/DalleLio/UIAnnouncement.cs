/*
 * Announcement window whose only behaviour is closing itself on the CloseWindow click.
 */
using UnityEngine;
using IxneNo.Core;

namespace DalleLio
{
    public class UIAnnouncement : UIWindow
    {
        protected override void OnClick(UIEventHandler sender)
        {
            if(sender.ClickEvent == "CloseWindow")
            {
                Close();
            }
        }
    }
}
