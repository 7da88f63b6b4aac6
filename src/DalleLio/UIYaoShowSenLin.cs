/*
 * Tab page for YaoShouSenLin. It shows the record and current stage, a ticket widget bound to the
 * module's Ticket, and a reward preview built from the drop table for the role's level; the Start
 * and Saodang buttons forward to YaoShouSenLinModule. It refreshes on show and on each
 * S2CYaoShouSenLinInfo event the module re-broadcasts. mRoleLevel and mCurLevel hold the inputs of
 * the last reward build, so refreshes with unchanged inputs leave the list as it is.
 */
using UnityEngine;
using UnityEngine.UI;
using IxneNo.Core;
using ZenroNor;

namespace DalleLio
{
    public class UIYaoShowSenLin : UITabView
    {
        /// <summary>
        /// Reset to 0 in OnHide, so the next show rebuilds the rewards whenever the role level is
        /// non-zero.
        /// </summary>
        int mRoleLevel;
        long mCurLevel;
        UITicketItem mTicket;
        UIScrollView mScrollView;
        ScrollDataSource mDataSource;

        public UIYaoShowSenLin()
        {
            mDataSource = new ScrollDataSource();
            mDataSource.InitScrollItem(typeof(UIBaseItem), "Item128", "UI/Common/Item128");
        }

        protected override void AddPlayerEventHandlers()
        {
            AddPlayerEventHandler(eEvent.S2CYaoShouSenLinInfo, S2CYaoShouSenLinInfo);
        }

        protected override void OnCreate()
        {
            // The ticket widget is created once, in OnCreate, and keeps showing the module's
            // Ticket object.
            mTicket = Node.AddComponent<UITicketItem>();
            mTicket.SetOwner(this);
            mTicket.SetTicket(LocalPlayer.AddComponent<YaoShouSenLinModule>().Ticket);
        }

        protected override void OnShow()
        {
            mScrollView = GetVariable<UIScrollView>("Rewards");
            mScrollView.UpdateDataSource(mDataSource);

            UpdateView();
        }

        protected override void OnHide()
        {
            mRoleLevel = 0;
            mScrollView.RemoveDataSource();
            base.OnHide();
        }

        protected override void OnClick(UIEventHandler sender)
        {
            // The Lilian window closes at once, without waiting for a reply to the enter request.
            if(sender.ClickEvent == "Start")
            {
                LocalPlayer.AddComponent<YaoShouSenLinModule>().ReqEnterYaoShouSenLin();
                Gui.CloseWindow(eUIWindow.Lilian);
            }
            else if(sender.ClickEvent == "Saodang")
            {
                LocalPlayer.AddComponent<YaoShouSenLinModule>().ReqSaodang();
            }
        }

        /// <summary>
        /// Ignored while the view is not built; OnShow refreshes anyway.
        /// </summary>
        protected void S2CYaoShouSenLinInfo(object args)
        {
            if(View != null)
            {
                UpdateView();
            }
        }

        protected void UpdateView()
        {
            var module = LocalPlayer.AddComponent<YaoShouSenLinModule>();

            var lbRecord = GetVariable<Text>("lbRecord");
            var lbCurrent = GetVariable<Text>("lbCurrent");

            if(lbRecord)
            {
                lbRecord.text = $"历史最高:{module.RecordLevel}关";
            }

            if(lbCurrent)
            {
                lbCurrent.text = $"当前关卡:{module.CurLevel}关";
            }

            var role = LocalPlayer.AddComponent<RoleModule>();
            // Rewards depend on role level and the current stage, so the list is rebuilt just when
            // either changes and not on every info update.
            if (role != null && (mRoleLevel != role.Level || mCurLevel != module.CurLevel))
            {
                // The list is cleared before the lookup, so a missing drop group leaves the
                // preview empty.
                mDataSource.Clear();

                mRoleLevel = role.Level;
                mCurLevel = module.CurLevel;
                // The drop table id is 1000 plus the role level, so level 35 reads map 1035.
                var dropGroup = DBManager.Instance.Tables.FindMap(1000 + mRoleLevel);
                if(dropGroup != null)
                {
                    var stuffCount = NumericalFormula.CalcYaoShouShenLinDrop2(mRoleLevel, module.CurLevel);
                    var stoneCount = NumericalFormula.CalcYaoShouShenLinDrop3(mRoleLevel, module.CurLevel);

                    foreach (var item in dropGroup.Drop3)
                    {
                        var baseItem = BaseItem.Create(item, eObtainWay.Drop);
                        mDataSource.AddOrUpdateItem(baseItem.Gid, baseItem);
                    }

                    var group = dropGroup.Drop2;
                    var groupCount = group.Count;
                    if (groupCount > 0)
                    {
                        // stuffCount is split evenly over the Drop2 items, so 12 over 3 items
                        // gives 4 each, and a share below 1 is raised to 1.
                        var stuffAvg = Mathf.Max(1, stuffCount / groupCount);
                        for (var i = 0; i < groupCount; i++)
                        {
                            var item = BaseItem.Create(group[i], stuffAvg, eObtainWay.Drop);
                            mDataSource.AddOrUpdateItem(item.Gid, item);
                        }
                    }

                    // The Qianghua stone entry is shown only when stoneCount is positive.
                    if (stoneCount > 0)
                    {
                        var item = BaseItem.Create(eItem.Qianghua, stoneCount, eObtainWay.Drop);
                        mDataSource.AddOrUpdateItem(item.Gid, item);
                    }
                }
            }
        }
    }
}
