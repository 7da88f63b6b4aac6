/*
 * Drives the role tab: the equipment slots, the soul root markers, the Xisui item count and the
 * nested bag tabs. OnShow binds each slot view by the eEquipment name of its index, fills the
 * slots from the role module and sets up a tab controller over the bag tab buttons; OnHide
 * disposes that controller. Server events redraw only the parts they affect: Xisui results refresh
 * the soul roots, equipment updates redraw every slot, and bag updates refresh the Xisui count
 * when the Xisuidan item changes. Clicks lead to Xisui requests, the attribute and recycle
 * settings windows, sorting, or the equipment comparison window.
 */
using UnityEngine;
using UnityEngine.UI;
using IxneNo.Core;
using ZenroNor;

namespace DalleLio
{
    public class UIRole : UITabView
    {
        /// <summary>
        /// Read by slot index in UpdateEquipment when a slot is empty, so an empty slot 3 shows
        /// equip_03. Index 0 is never read, because the slot loops start at 1.
        /// </summary>
        private static readonly string[] EQUIPMENT_POSITION_SKINS = new string[]
        {
            string.Empty,
            "equip_01", // 武器
            "equip_02", // 防具
            "equip_03", // 头盔
            "equip_04", // 项链
            "equip_05", // 护符
            "equip_06", // 脚靴
        };

        private NodeView[] mEquipments;
        private UIGray[] mSoulRoots;
        private UITabController mTabController = new UITabController();
        
        public UIRole()
        {
            // Slot 0 is unused, so eEquipment.Count entries cover slots 1 to 6.
            mEquipments = new NodeView[(int)eEquipment.Count];
        }

        protected override void OnCreate()
        {
            this.Node.AddComponent<UIWindowBg>().SetOwner(this);
        }

        protected override void AddPlayerEventHandlers()
        {
            AddPlayerEventHandler(eEvent.S2CXisui, S2CXisui);
            AddPlayerEventHandler(eEvent.S2CUpdateEquipment, S2CUpdateEquipment);
            AddPlayerEventHandler(eEvent.Player_OnUpdateBagItem, OnUpdateBagItem);
        }

        protected override void OnShow()
        {
            RoleModule roleModule = LocalPlayer.GetComponent<RoleModule>();
            BaseItem[] equipments = roleModule.Equipments;
            mSoulRoots = GetVariable<RectTransform>("SoulRoots").GetComponentsInChildren<UIGray>();
            // Slot views are found by the enum name of each index, so the UI needs a variable
            // named after each eEquipment value. A missing one is stored as null, and
            // UpdateEquipment skips it later.
            for (int i = 1; i < equipments.Length; i++)
            {
                string slotName = ((eEquipment)i).ToString();
                UINodeView icon = GetVariable<UINodeView>(slotName);
                if (icon != null)
                {
                    icon.RegisterClickHandler(ClickHandler);
                    UpdateEquipment(icon, equipments[i], i);
                }
                mEquipments[i] = icon;
            }

            UpdateSoulRoots(roleModule.SoulRoots);
            UpdateXisuiNum(LocalPlayer.GetComponent<BagModule>().XisuiNum);

            // 背包All,装备,药品三个页签
            RectTransform bagTabButtons = GetVariable<RectTransform>("BagTabButtons");
            if (bagTabButtons != null)
            {
                mTabController.Init(GetVariable<RectTransform>("BagTabViewRoot"), bagTabButtons.GetComponentsInChildren<UITabButton>());
            }
        }

        protected void UpdateSoulRoots(BitMask soulRoots)
        {
            // Soul root value i maps to child i - 1 of SoulRoots. An owned root turns off its
            // UIGray and shows its first child; a root not owned stays gray with that child
            // hidden.
            for (int i = 1; i < (int)eSoulRoot.Count; i++)
            {
                bool active = soulRoots.ContainsValue(i);
                mSoulRoots[i - 1].enabled = !active;
                mSoulRoots[i - 1].transform.GetChild(0).gameObject.SetActive(active);
            }
        }

        protected void UpdateXisuiNum(long num)
        {
            Text lbXisuiNum = GetVariable<Text>("lbXisuiNum");
            if (lbXisuiNum)
            {
                // Text id 5002 is formatted with the owned count and the global Xisui cost.
                lbXisuiNum.text = string.Format(Multilingual.GetText(5002), num, Singleton<DBManager>.Instance.Globals.XiSuiCost);
            }
        }

        protected void UpdateEquipment(NodeView view, BaseItem data, int index)
        {
            if (view != null)
            {
                view.Data = data;
                Image quality = view.GetVariableAs<Image>("bg");
                Image icon = view.GetVariableAs<Image>("icon");
                Text level = view.GetVariableAs<Text>("lbLevel");
                // An empty slot falls back to quality 0, the slot's placeholder skin and a blank
                // level label. For an item that is equipment, the level label shows its Cfg.Rank.
                if (data != null)
                {
                    UIHelper.SetItemQualityBg(quality, data.Cfg.Quality);
                    UIHelper.SetItemIcon(icon, data.Cfg.Icon);
                    if (level)
                    {
                        Equipment equip = data.AsEquipment;
                        if (equip != null)
                        {
                            level.text = "Lv." + equip.Cfg.Rank;
                        }
                    }
                }
                else
                {
                    UIHelper.SetItemQualityBg(quality, 0);
                    UIHelper.SetItemIcon(icon, EQUIPMENT_POSITION_SKINS[index]);
                    if (level)
                    {
                        level.text = string.Empty;
                    }
                }
            }
        }

        protected override void OnHide()
        {
            // The tab controller is torn down on every hide and built again by Init on the next
            // show.
            mTabController.Dispose();
            mTabController.RemoveListeners();

            base.OnHide();
        }

        protected override void OnClick(UIEventHandler sender)
        {
            if (sender.ClickEvent == "Xisui")
            {
                LocalPlayer.GetComponent<RoleModule>().ReqXisui();
            }
            else if (sender.ClickEvent == "BtnAttribute")
            {
                Gui.OpenWindow(eUIWindow.RoleAttributes);
            }
            else if (sender.ClickEvent == "RecycleEquipments")
            {
                Gui.OpenWindow(eUIWindow.EquipRecycleSettings);
            }
            else if (sender.ClickEvent == "SortEquipments")
            {
                // The recycle request is sent and the current bag tab is re-sorted at once,
                // without waiting for a server reply.
                LocalPlayer.GetComponent<BagModule>().ReqRecycleEquipments();

                // 根据排序方式对列表和界面刷新
                if (mTabController.Current != null)
                {
                    (mTabController.Current.View as UIBagTabView).SortBagItems();
                }
            }
            else if (sender.ClickEvent == "ClickEquipment")
            {
                // The button's ExtraData holds an eEquipment name, which is parsed back to the
                // slot index. Clicking an empty slot opens nothing.
                eEquipment index = (eEquipment)System.Enum.Parse(typeof(eEquipment), sender.ExtraData);
                BaseItem equipment = LocalPlayer.GetComponent<RoleModule>().Equipments[(int)index];

                if (equipment != null)
                {
                    Gui.OpenWindow(eUIWindow.EquipComparison, equipment);
                }
            }
        }

        protected void S2CXisui(object args)
        {
            RoleModule roleModule = LocalPlayer.GetComponent<RoleModule>();
            UpdateSoulRoots(roleModule.SoulRoots);
        }

        protected void OnUpdateBagItem(object args)
        {
            PelbeRa.BagItem item = args as PelbeRa.BagItem;
            if (item.Id == eItem.Xisuidan)
            {
                UpdateXisuiNum(item.Num);
            }
        }

        protected void S2CUpdateEquipment(object args)
        {
            RoleModule roleModule = LocalPlayer.GetComponent<RoleModule>();
            BaseItem[] equipments = roleModule.Equipments;
            // Every slot is redrawn from the role module, not only the one that changed.
            for (int i = 1; i < equipments.Length; i++)
            {
                UpdateEquipment(mEquipments[i], equipments[i], i);
            }
        }
    }
}
