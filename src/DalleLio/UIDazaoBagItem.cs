/*
 * Bag cell for the forge screen: it draws the item and, for equipment, compares it with what the
 * role wears in the same slot. The Equiped marker shows when this is the worn instance. The Arrow
 * shows when the slot is empty or when this piece's base score beats the worn one.
 */
using IxneNo.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DalleLio {
    public class UIDazaoBagItem : UIBagItem {
        protected override void UpdateView() {
            var item = Data as BaseItem;
            if (View != null && item != null) {
                UIHelper.UpdateCommonItem(View, item);
                UpdateEffect(item.Cfg.UiEffect);
                UpdateSelectedState();

                var equipment = item.AsEquipment;
                UpdateEquipment(equipment);
            }
        }

        protected override void UpdateEquipment(Equipment equipment) {
            if (equipment == null) {
                GetVariable<Image>("Arrow").enabled = false;
                GetVariable<RectTransform>("Equiped").gameObject.SetActive(false);
            } else {
                var cullingFrame = Time.frameCount;
                var roleModule = LocalPlayer.AddComponent<RoleModule>();
                // Worn equipment is indexed by the equipment's Cfg.Type.
                var beEquipedItem = roleModule.Equipments[equipment.Cfg.Type];
                if (beEquipedItem == null) {
                    GetVariable<Image>("Arrow").enabled = true;
                    GetVariable<RectTransform>("Equiped").gameObject.SetActive(false);
                } else {
                    var beEquiped = beEquipedItem.AsEquipment;
                    // Only the exact worn instance is marked.
                    GetVariable<RectTransform>("Equiped").gameObject.SetActive(beEquiped == equipment);
                    // Both scores use the role's SoulRoots and the same frame number.
                    GetVariable<Image>("Arrow").enabled = equipment.CalcBaseScore(roleModule.SoulRoots, cullingFrame) > beEquiped.CalcBaseScore(roleModule.SoulRoots, cullingFrame);
                }
            }
        }

        protected override void OnClick(UIEventHandler sender) {
            // Only the Click event is forwarded to the scroll list's click handling.
            if (sender.ClickEvent == "Click") {
                NotifyClickScrollItem();
            }
        }
    }
}
