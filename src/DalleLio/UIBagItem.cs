/*
 * Scroll-list cell that draws one bag item and reacts to clicks on it. Every data change or show
 * goes through UpdateView, which draws the common item look, the optional sprite effect, the
 * selection state and an arrow that marks equipment scoring higher than the piece worn in the same
 * slot. Clicks open a window that depends on the item type.
 */
using IxneNo.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DalleLio
{
    public class UIBagItem : ScrollItemView
    {
        protected ChildView mEffect;

        protected override void OnCreate()
        {
            // Holds the item's sprite-animation effect; it is attached under the view or detached
            // as the item changes.
            mEffect = Node.AddComponent<ChildView>();
        }

        protected override void AddPlayerEventHandlers()
        {
            // Equipment changes can change which piece is better, so the arrow is checked again.
            AddPlayerEventHandler(eEvent.S2CUpdateEquipment, S2CUpdateEquipment);
        }

        protected void S2CUpdateEquipment(object args)
        {
            var item = Data as BaseItem;
            if (item != null && View != null)
            {
                UpdateEquipment(item.AsEquipment);
            }
        }

        protected override void OnRefreshData()
        {
            UpdateView();
        }

        protected override void OnUpdateData(object newData, object oldData)
        {
            UpdateView();
        }

        protected override void OnShow()
        {
            UpdateView();
        }

        protected virtual void UpdateView()
        {
            var item = Data as BaseItem;
            if (item != null && View != null)
            {
                UIHelper.UpdateCommonItem(View, item);
                UpdateEffect(item.Cfg.UiEffect);
                UpdateSelectedState();
                UpdateEquipment(item.AsEquipment);
            }
        }

        protected virtual void UpdateEquipment(Equipment equipment)
        {
            // Items that are not equipment never show the arrow; equipment shows it when its slot
            // is empty.
            if (equipment == null)
            {
                GetVariable<Image>("Arrow").enabled = false;
            }
            else
            {
                var frameCount = Time.frameCount;

                var roleModule = LocalPlayer.AddComponent<RoleModule>();
                var wear = roleModule.Equipments[equipment.Cfg.Type];
                if (wear == null)
                {
                    GetVariable<Image>("Arrow").enabled = true;
                    return;
                }

                var wearItem = wear.AsEquipment;

                // Both scores use the same soul roots and frame count, and the arrow shows only
                // when this item scores strictly higher.
                var score = equipment.CalcBaseScore(roleModule.SoulRoots, frameCount);
                var wearScore = wearItem.CalcBaseScore(roleModule.SoulRoots, frameCount);
                GetVariable<Image>("Arrow").enabled = score > wearScore;
            }
        }

        protected void UpdateEffect(string effectName)
        {
            // An item with no effect name detaches the effect; otherwise the effect loads from
            // UI/SpriteAnimation/<name> and attaches under this cell's view.
            if (string.IsNullOrEmpty(effectName))
            {
                mEffect.SetParent(null);
            }
            else
            {
                mEffect.SetResource(effectName, $"UI/SpriteAnimation/{effectName}");
                mEffect.SetParent(View.transform);
            }
        }

        protected override void OnClick(UIEventHandler sender)
        {
            if (sender.ClickEvent == "Click")
            {
                NotifyClickScrollItem();

                var item = Data as BaseItem;
                if (item != null)
                {
                    if (item.Type == eItemType.Equipment)
                    {
                        Gui.OpenWindow(eUIWindow.EquipComparison, item);
                    }
                    else if (item.Type == eItemType.Panacea)
                    {
                        // Xisuidan and Pojingdan open only tips, in line with BagModule.ReqUseItem
                        // refusing to use them.
                        if (item.Id == eItem.Xisuidan || item.Id == eItem.Pojingdan)
                            Gui.OpenWindow(eUIWindow.CommonItemTips, item);
                        else
                            Gui.OpenWindow(eUIWindow.AlertUseItem, item);
                    }
                    else
                    {
                        Gui.OpenWindow(eUIWindow.CommonItemTips, item);
                    }
                }
            }
        }
    }
}
