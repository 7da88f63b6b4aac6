/*
 * Equipment enhancement tab. On show it fills a scroll list with equipped items and then bag
 * items, and selects the first entry. Selecting an entry fills a detail panel with the current and
 * next level, attack and stone cost. A Qianghua click sends the selected item to MakeModule. The
 * server reply refreshes both the panel and that list row, and bag updates of the enhancement
 * stone refresh only the cost line.
 */
using IxneNo.Core;
using UnityEngine.UI;

namespace DalleLio
{
    public class UIQianghua : UITabView
    {
        private BaseItem mSelectedItem;
        private UIScrollView mScrollView;
        private ScrollDataSource mDataSource;

        public UIQianghua()
        {
            mDataSource = new ScrollDataSource();
            // The list selection callback is the path that sets mSelectedItem: OnSelectItem, then
            // OnSelectEquipment, then UpdateItem.
            mDataSource.OnSelectItem = OnSelectItem;
            mDataSource.InitScrollItem(typeof(UIDazaoBagItem), "DazaoBagItem", "UI/Common/DazaoBagItem");
        }

        protected override void AddPlayerEventHandlers()
        {
            AddPlayerEventHandler(eEvent.S2CEquipmentQianghua, S2CEquipmentQianghua);
            AddPlayerEventHandler(eEvent.Player_OnUpdateBagItem, OnUpdateBagItem);
        }

        protected override void OnShow()
        {
            base.OnShow();
            mScrollView = GetVariable<UIScrollView>("ScrollView");
            mScrollView.UpdateDataSource(mDataSource);
            var equips = LocalPlayer.GetComponent<RoleModule>().Equipments;

            // The loop starts at slot 1, so slot 0 of Equipments is never listed. Entries are
            // keyed by Gid, the same key the server-reply handler uses.
            for (int i = 1; i < (int)eEquipment.Count; i++)
            {
                var item = equips[i];

                if (item != null)
                {
                    mDataSource.AddOrUpdateItem(item.Gid, item);
                }
            }

            LocalPlayer.GetComponent<BagModule>().GetScrollDataSource(mDataSource, 1);
            // Selecting index 0 fills the panel each time the tab is shown.
            mDataSource.SelectIndex(0);
        }

        protected override void OnHide()
        {
            // Cleared on hide so that bag updates received while hidden find no selection.
            mSelectedItem = null;

            if(mScrollView)
            {
                mScrollView.RemoveDataSource();
                mScrollView = null;
            }

            base.OnHide();
        }

        protected void OnSelectItem(ScrollItem item)
        {
            if(item != null)
            {
                OnSelectEquipment(item.Data);
            }
        }

        protected override void OnClick(UIEventHandler sender)
        {
            if (sender.ClickEvent == "Qianghua")
            {
                // int.Parse throws a FormatException if the button's ExtraData is not an integer.
                LocalPlayer.GetComponent<MakeModule>().ReqQianghua(mSelectedItem, int.Parse(sender.ExtraData));
            }
            else if(sender.ClickEvent == "ClickItem")
            {
                if(mSelectedItem != null)
                {
                    Gui.OpenWindow(eUIWindow.EquipInfo, mSelectedItem);
                }
            }
        }

        protected void OnSelectEquipment(object args)
        {
            mSelectedItem = args as BaseItem;
            UpdateItem(mSelectedItem);
        }

        protected void S2CEquipmentQianghua(object args)
        {
            var data = args as BaseItem;

            if(data != null)
            {
                // The panel shows the returned item, but mSelectedItem is not reassigned here.
                UpdateItem(data);
                mDataSource.UpdateItem(data.Gid, data);
            }
        }

        protected void OnUpdateBagItem(object args)
        {
            var data = args as PelbeRa.BagItem;

            // Only enhancement-stone updates matter here. The numerator comes from the update's
            // count, and the cost is recalculated from the selected equipment's level and rank.
            if(View != null && mSelectedItem != null && data.Id == eItem.Qianghua)
            {
                var equip = mSelectedItem.AsEquipment;

                if(equip != null)
                {
                    Text lbCost = GetVariable<Text>("lbCost");
                    double cost = NumericalFormula.CalcQianghuaCost(equip.Data.Level, equip.Cfg.Rank);
                    lbCost.text = string.Format("消耗强化石:{0}/{1}", TextHelper.GetIntValueText(data.Num), TextHelper.GetIntValueText(cost));
                }
            }
        }

        protected void UpdateItem(BaseItem item)
        {
            var itemBg = GetVariable<Image>("itemBg");
            var itemIcon = GetVariable<Image>("itemIcon");
            var lbName = GetVariable<Text>("lbName");
            var lbCurLevel = GetVariable<Text>("lbCurLevel");
            var lbNextLevel = GetVariable<Text>("lbNextLevel");
            var lbCurAttack = GetVariable<Text>("lbCurAttack");
            var lbNextAttack = GetVariable<Text>("lbNextAttack");
            var lbCost = GetVariable<Text>("lbCost");
     
            // A null item hides the icon and blanks every label.
            if(item == null)
            {
                itemBg.gameObject.SetActive(false);
                itemIcon.gameObject.SetActive(false);
                lbName.text = "";
                lbCurLevel.text = "";
                lbNextLevel.text = "";
                lbCurAttack.text = "";
                lbNextAttack.text = "";
                lbCost.text = "";
            }
            else
            {
                itemBg.gameObject.SetActive(true);
                itemIcon.gameObject.SetActive(true);
                UIHelper.SetItemQualityBg(itemBg, item.Cfg.Quality);
                UIHelper.SetItemIcon(itemIcon, item.Cfg.Icon);
                lbName.text = TextHelper.GetItemName(item.Cfg);

                var equip = item.AsEquipment;

                // Items that are not equipment show only the icon and name, and their stat labels
                // keep their previous text.
                if (equip != null)
                {
                    // The next level is the current level plus one; for example, level 4 shows
                    // attack computed at levels 4 and 5 from the same base attribute value.
                    long nextLevel = equip.Data.Level + 1;
                    long curNum = LocalPlayer.GetComponent<BagModule>().QianghuaNum;
                    var cost = NumericalFormula.CalcQianghuaCost(equip.Data.Level, equip.Cfg.Rank);
                    var curAttackValue = NumericalFormula.CalcQianghua(equip.Data.Level, equip.Data.BaseAttribute.Value);
                    var nextAttackValue = NumericalFormula.CalcQianghua(nextLevel, equip.Data.BaseAttribute.Value);
                    lbCost.text = string.Format("消耗强化石:{0}/{1}", TextHelper.GetIntValueText(curNum), TextHelper.GetIntValueText(cost));
                    lbCurLevel.text = string.Format("等级:{0}", equip.Data.Level);
                    lbCurAttack.text = TextHelper.GetRoleAttrName((int)equip.Data.BaseAttribute.Name) + ":" + TextHelper.GetIntValueText(curAttackValue);

                    // At the maximum level, the next-level fields show "Max" instead of the
                    // computed values.
                    if (equip.IsMaxQianghuaLevel)
                    {
                        lbNextLevel.text = "Max";
                        lbNextAttack.text = "Max";
                    }
                    else
                    {
                        lbNextLevel.text = nextLevel.ToString();
                        lbNextAttack.text = TextHelper.GetIntValueText(nextAttackValue);
                    }
                }
            }
        }
    }
}
