/*
 * Equipment Zhuling tab. It fills its list the same way as the enhancement tab. The panel depends
 * on an element type: the equipment's own ZhulingType takes precedence, and otherwise the player's
 * choice arrives from the element popup as Dazao_OnSelectElement. With no element known, the panel
 * is blanked and the popup opens. A Zhuling click needs an element and sends the item, the element
 * and an integer from the button's ExtraData to MakeModule. Server replies refresh the panel and
 * the list row, and exp updates refresh the cost line.
 */
using IxneNo.Core;
using ZenroNor;
using UnityEngine.UI;

namespace DalleLio
{
    public class UIZhuling : UITabView
    {
        /// <summary>
        /// None means no element has been chosen. It is reset on show and on each new selection,
        /// and set either by the popup event or by copying the equipment's element in UpdateItem.
        /// </summary>
        private eSoulRoot mSelectedType;
        private BaseItem mSelectedItem;
        private UIScrollView mScrollView;
        private ScrollDataSource mDataSource;

        public UIZhuling()
        {
            mDataSource = new ScrollDataSource();
            mDataSource.OnSelectItem = OnSelectItem;
            mDataSource.InitScrollItem(typeof(UIDazaoBagItem), "DazaoBagItem", "UI/Common/DazaoBagItem");
        }

        protected override void AddPlayerEventHandlers()
        {
            AddPlayerEventHandler(eEvent.Dazao_OnSelectElement, OnSelectElement);
            AddPlayerEventHandler(eEvent.S2CEquipmentZhuling, S2CEquipmentZhuling);
            AddPlayerEventHandler(eEvent.S2CUpdateExp, S2CUpdateExp);
        }

        protected override void OnShow()
        {
            base.OnShow();
            mSelectedType = eSoulRoot.None;
            mScrollView = GetVariable<UIScrollView>("ScrollView");
            mScrollView.UpdateDataSource(mDataSource);
            var equips = LocalPlayer.GetComponent<RoleModule>().Equipments;

            // Slot 0 is skipped, and entries are keyed by Gid, as in the enhancement tab.
            for(int i= 1; i < (int)eEquipment.Count; i++)
            {
                var item = equips[i];

                if(item != null)
                {
                    mDataSource.AddOrUpdateItem(item.Gid, item);
                }
            }

            LocalPlayer.GetComponent<BagModule>().GetScrollDataSource(mDataSource, 1);
            mDataSource.SelectIndex(0);
        }

        protected override void OnHide()
        {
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
            if (sender.ClickEvent == "Zhuling")
            {
                // mSelectedType is also filled from the equipment's own element during UpdateItem,
                // so equipment that already has an element passes this check without the popup.
                if(mSelectedType != eSoulRoot.None)
                {
                    // int.Parse throws a FormatException if ExtraData is not an integer.
                    LocalPlayer.GetComponent<MakeModule>().ReqZhuling(mSelectedItem, mSelectedType, int.Parse(sender.ExtraData));
                }
                else
                {
                    GNotice.Show("请选择需要注入的灵气");
                }
            }
            else if (sender.ClickEvent == "SelectElement")
            {
                if(mSelectedItem != null)
                {
                    var equip = mSelectedItem.AsEquipment;

                    // The popup is offered only for equipment without an element; once an element
                    // is fixed, it cannot be changed from here.
                    if(equip != null && equip.Data.ZhulingType == eSoulRoot.None)
                    {
                        Gui.OpenWindow(eUIWindow.SelectZhulingType);
                    }
                }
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
            // A newly selected item starts with no element chosen.
            mSelectedType = eSoulRoot.None;
            UpdateItem(mSelectedItem);
        }

        protected void S2CEquipmentZhuling(object args)
        {
            var data = args as BaseItem;

            if (data != null)
            {
                // The reply's item is shown and its row updated by Gid, but mSelectedItem is not
                // reassigned.
                UpdateItem(data);
                mDataSource.UpdateItem(data.Gid, data);
            }
        }

        protected void S2CUpdateExp(object args)
        {
            if (View != null && mSelectedItem != null)
            {
                var equip = mSelectedItem.AsEquipment;

                if (equip != null)
                {
                    Text lbCost = GetVariable<Text>("lbCost");
                    double cost = NumericalFormula.CalcZhulingCost(equip.Data.ZhulingLevel, equip.Cfg.Rank);
                    // Uses the same precedence as UpdateItem: the equipment's element first, then
                    // the chosen one. With neither, the cost line is blank.
                    eSoulRoot type = mSelectedType;

                    if (equip.Data.ZhulingType != eSoulRoot.None)
                    {
                        type = equip.Data.ZhulingType;
                    }

                    if(type == eSoulRoot.None)
                    {
                        lbCost.text = "";
                    }
                    else
                    {
                        int intType = (int)type;
                        string exp = TextHelper.GetExpName(intType);
                        // The player's exp attributes are indexed by the element number.
                        int expValue = (int)(LocalPlayer.GetComponent<RoleModule>().Exp.Attributes[intType]);
                        lbCost.text = string.Format("消耗{0}:{1}/{2}", exp, TextHelper.GetIntValueText(expValue), TextHelper.GetIntValueText(cost));
                    }
                }
            }
        }

        protected void OnSelectElement(object args)
        {
            // The popup sends the element as a boxed int, and this cast unboxes it.
            mSelectedType = (eSoulRoot)args;
            // Redraws the current selection, which now shows the chosen element instead of
            // reopening the popup.
            UpdateItem(mSelectedItem);
        }

        protected void UpdateItem(BaseItem item)
        {
            var itemBg = GetVariable<Image>("itemBg");
            var itemIcon = GetVariable<Image>("itemIcon");
            var lbName = GetVariable<Text>("lbName");
            var lbElement = GetVariable<Text>("lbElement");
            var lbCost = GetVariable<Text>("lbCost");
            var lbCurLevel = GetVariable<Text>("lbCurLevel");
            var lbCurAttack = GetVariable<Text>("lbCurAttack");
            var lbCurDefense = GetVariable<Text>("lbCurDefense");
            var lbNextLevel = GetVariable<Text>("lbNextLevel");
            var lbNextAttack = GetVariable<Text>("lbNextAttack");
            var lbNextDefense = GetVariable<Text>("lbNextDefense");

            if (item == null)
            {
                itemBg.gameObject.SetActive(false);
                itemIcon.gameObject.SetActive(false);
                lbName.text = "";
                lbElement.text = "";
                lbCost.text = "";
                lbCurLevel.text = "";
                lbCurAttack.text = "";
                lbCurDefense.text = "";
                lbNextLevel.text = "";
                lbNextAttack.text = "";
                lbNextDefense.text = "";
            }
            else
            {
                itemBg.gameObject.SetActive(true);
                itemIcon.gameObject.SetActive(true);
                UIHelper.SetItemQualityBg(itemBg, item.Cfg.Quality);
                UIHelper.SetItemIcon(itemIcon, item.Cfg.Icon);
                lbName.text = TextHelper.GetItemName(item.Cfg);

                var equip = item.AsEquipment;

                if (equip != null)
                {
                    // The next level is the current Zhuling level plus one; for example, level 3
                    // shows the cost at level 3 and values computed at levels 3 and 4.
                    long level = equip.Data.ZhulingLevel + 1;
                    var cost = NumericalFormula.CalcZhulingCost(equip.Data.ZhulingLevel, equip.Cfg.Rank);
                    var curZhuling = TextHelper.GetIntValueText(NumericalFormula.CalcZhuling(equip.Data.ZhulingLevel, equip.Cfg.Rank, equip.Cfg.Quality));
                    var nextZhuling = TextHelper.GetIntValueText(NumericalFormula.CalcZhuling(level, equip.Cfg.Rank, equip.Cfg.Quality));
                    eSoulRoot type = mSelectedType;

                    if(equip.Data.ZhulingType != eSoulRoot.None)
                    {
                        type = equip.Data.ZhulingType;
                        // Copies the equipment's element into the selection, so a later Zhuling
                        // click sends that element.
                        mSelectedType = type;
                    }

                    if (type == eSoulRoot.None)
                    {
                        lbElement.text = "选择灵气";
                        lbCost.text = "";
                        lbCurLevel.text = "";
                        lbCurAttack.text = "";
                        lbCurDefense.text = "";
                        lbNextLevel.text = "";
                        lbNextAttack.text = "";
                        lbNextDefense.text = "";

                        // Any redraw of element-less equipment with no element chosen opens the
                        // popup, including redraws caused by selecting a different item.
                        Gui.OpenWindow(eUIWindow.SelectZhulingType);
                    }
                    else
                    {
                        int intType = (int)type;
                        // Text ids are a base plus the element number; for example, element 2
                        // gives 70010 and 70015.
                        string typeName = Multilingual.GetText(70008 + intType);
                        string defenseName = Multilingual.GetText(70013 + intType);
                        string exp = TextHelper.GetExpName(intType);
                        int expValue = (int)(LocalPlayer.GetComponent<RoleModule>().Exp.Attributes[intType]);
                        lbElement.text = exp;
                        lbCost.text = string.Format("消耗{0}:{1}/{2}", exp, TextHelper.GetIntValueText(expValue), TextHelper.GetIntValueText(cost));
                        lbCurLevel.text = string.Format("等级:{0}", equip.Data.ZhulingLevel);
                        lbCurAttack.text = string.Format("{0}:{1}", typeName, curZhuling);
                        // The attack and defense lines show the same computed value under
                        // different names.
                        lbCurDefense.text = string.Format("{0}:{1}", defenseName, curZhuling);

                        // At the maximum Zhuling level, all three next-level fields show "Max".
                        if (equip.IsMaxZhulingLevel)
                        {
                            lbNextLevel.text = "Max";
                            lbNextAttack.text = "Max";
                            lbNextDefense.text = "Max";
                        }
                        else
                        {
                            lbNextLevel.text = level.ToString();
                            lbNextAttack.text = nextZhuling;
                            lbNextDefense.text = nextZhuling;
                        }
                    }
                }
            }
        }
    }
}
