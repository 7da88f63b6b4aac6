/*
 * Compares a selected equipment item with whatever the role currently wears in the same slot, and
 * lets the player use or recycle the selected item. OnShow finds the slot from the item's config
 * type and gives the worn item and the selected item to two info panels. It then lays the panels
 * out according to which of them are present. Button clicks either just close the window or send a
 * bag request for the selected item before closing.
 */
using UnityEngine;
using UnityEngine.UI;
using ZenroNor;
using IxneNo.Core;

namespace DalleLio
{
    public class UIEquipComparison : UIWindow
    {
        protected NodeView mInfo1;
        protected NodeView mInfo2;
        protected NodeView mCurInfo;
        protected BaseItem mSelected;

        protected override void OnShow()
        {
            mSelected = Data as BaseItem;
            if (mSelected != null)
            {
                Equipment equip = mSelected.AsEquipment;
                if (equip != null)
                {
                    RoleModule roleModule = LocalPlayer.GetComponent<RoleModule>();
                    mInfo1 = GetVariable<NodeView>("EquipInfo1");
                    mInfo2 = GetVariable<NodeView>("EquipInfo2");
                    mInfo1.Data = roleModule.Equipments[equip.Cfg.Type];
                    mInfo2.Data = mSelected;
                    mCurInfo = mInfo1;
                    // There are three layouts. If the selected item is the one being worn, only
                    // panel one is shown, centred. If the slot is empty, only panel two is shown,
                    // centred. Otherwise the worn item sits at x -160 and the selected one at x
                    // 160.
                    if (mInfo1.Data == mInfo2.Data)
                    {
                        mInfo2.gameObject.SetActive(false);
                        SetXPosition(mInfo1, 0);
                        UpdateInfo(mInfo1);
                    }
                    else if (mInfo1.Data == null)
                    {
                        mInfo1.gameObject.SetActive(false);
                        SetXPosition(mInfo2, 0);
                        UpdateInfo(mInfo2);
                    }
                    else
                    {
                        SetXPosition(mInfo1, -160);
                        SetXPosition(mInfo2, 160);
                        UpdateInfo(mInfo1);
                        UpdateInfo(mInfo2);
                    }
                }
            }
        }

        protected void SetXPosition(NodeView info, float xPosition)
        {
            var p = info.transform.localPosition;
            p.x = xPosition;
            info.transform.localPosition = p;
        }

        protected void UpdateInfo(NodeView view)
        {
            // A panel without a BaseItem is hidden, so UpdateInfo also switches each panel's
            // visibility.
            if (view.Data is BaseItem)
            {
                BaseItem equip = view.Data as BaseItem;
                view.gameObject.SetActive(true);
                UIHelper.UpdateEquipInfo(LocalPlayer.GetComponent<RoleModule>(), equip, view);
            }
            else
            {
                view.gameObject.SetActive(false);
            }
        }

        protected override void OnClick(UIEventHandler sender)
        {
            if (sender.ClickEvent == "CloseWindow")
            {
                Close();
            }
            else if (sender.ClickEvent == "Btn1")
            {
                Close();
            }
            else if (sender.ClickEvent == "Btn2")
            {
                Close();
            }
            else if (sender.ClickEvent == "Btn3")
            {
                // Use and recycle need a selected item. With none, the click does nothing and the
                // window stays open.
                if (mSelected != null)
                {
                    LocalPlayer.GetComponent<BagModule>().ReqUseItem(mSelected);
                    Close();
                }
            }
            else if (sender.ClickEvent == "Btn4")
            {
                if (mSelected != null)
                {
                    LocalPlayer.GetComponent<BagModule>().ReqRecycleEquipment(mSelected);
                    Close();
                }
            }
        }
    }
}
