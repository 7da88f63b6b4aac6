/*
 * Client-side state and requests for crafting (forge, alchemy and the Xianlu drawings kept in
 * Puppets) and for equipment strengthening and infusion. OnCreate builds the three drawing
 * dictionaries from the Drawings table. Each dictionary also gets a config-less record under key 0
 * that holds that category's make level. Server messages overwrite levels and exp in place and
 * raise view events, and the Req methods check level, materials or currency locally before sending
 * a request. State changes only set dirty flags; OnUpdate later recounts the red-dot badges in two
 * passes, CountReddot for crafting and the throttled CheckCountReddot2 for strengthening and
 * infusion.
 */
using System;
using System.Collections.Generic;
using ZenroNor;
using IxneNo.Core;
using PelbeRa;
using CyvoTra;
using UnityEngine;

namespace DalleLio {
    public class MakeModule : BaseModule {
        /// <summary>
        /// Per-tab badge counts filled by the red-dot passes; the index is the drawing's Cfg.Page
        /// minus one, so page 1 lands at index 0.
        /// </summary>
        public readonly int[] DazaoTabRedots = new int[6];
        /// <summary>
        /// Strengthening and infusion counts per equipment type, indexed by the equipment's
        /// Cfg.Type minus one; both arrays are rebuilt by CheckCountReddot2.
        /// </summary>
        public readonly int[] QianghuaTabRedots = new int[6];
        public readonly int[] ZhulingTabRedots = new int[6];
        /// <summary>
        /// Slot 0 counts ready forge drawings and is set by CountReddot; slots 1 and 2 count
        /// strengthenable and infusable equipment and are set by CheckCountReddot2. The main menu
        /// badge is the sum of all three.
        /// </summary>
        public readonly int[] LianqiTabRedots = new int[3];
        public readonly int[] LiandanTabRedots = new int[3];

        /// <summary>
        /// Keyed by drawing config Id; key 0 is the category level record, not a craftable drawing.
        /// </summary>
        public Dictionary<long, DrawingItem> Forges { get; private set; }
        public Dictionary<long, DrawingItem> Puppets { get; private set; }
        public Dictionary<long, DrawingItem> Alchemies { get; private set; }

        /// <summary>
        /// Dirty flag and last run time for the strengthening/infusion pass, kept apart from the
        /// base class's NeedCountReddot so that pass runs on its own schedule.
        /// </summary>
        public bool NeedCountReddot2 { get; private set; }
        public double LastCountReddotTime2 { get; private set; }


        protected override void OnCreate() {
            Forges = new Dictionary<long, DrawingItem>();
            Puppets = new Dictionary<long, DrawingItem>();
            Alchemies = new Dictionary<long, DrawingItem>();
            // These key-0 records have no config: GetMakeLevel reads their Level as the category's
            // make level, and the views tell them apart by their null Cfg.
            Forges[0] = new DrawingItem(null, 1, 0);
            Puppets[0] = new DrawingItem(null, 1, 0);
            Alchemies[0] = new DrawingItem(null, 1, 0);

            var drawings = Singleton<DBManager>.Instance.Tables.Drawings;
            foreach (var cfg in drawings) {
                // Drawings of any other type are left out, and a later row with the same Id
                // replaces the earlier one.
                if (cfg.Type == (long) eMakeType.Dazao) {
                    Forges[cfg.Id] = new DrawingItem(cfg, 0, 0);
                } else if (cfg.Type == (long) eMakeType.Liandan) {
                    Alchemies[cfg.Id] = new DrawingItem(cfg, 0, 0);
                } else if (cfg.Type == (long) eMakeType.Xianlu) {
                    Puppets[cfg.Id] = new DrawingItem(cfg, 0, 0);
                }
            }
            
            AddNetEventHandler(eEvent.S2CMakeInfo, S2CMakeInfo);
            AddNetEventHandler(eEvent.S2CMakeItem, S2CMakeItem);
            AddNetEventHandler(eEvent.S2CUpdateMakeLevel, S2CUpdateMakeLevel);
            AddNetEventHandler(eEvent.S2CEquipmentQianghua, S2CEquipmentQianghua);
            AddNetEventHandler(eEvent.S2CEquipmentZhuling, S2CEquipmentZhuling);
        }

        protected override void AddEventHandlers() {
            base.AddEventHandlers();
            AddEventHandler(eEvent.S2CUpdateExp, S2CUpdateExp);
            AddEventHandler(eEvent.S2CUpdateBagItems, S2CUpdateBagItems);
            AddEventHandler(eEvent.Player_OnUpdateBagItem, OnUpdateBagItem);
        }

        protected void S2CUpdateBagItems(object args) {
            // A bulk bag update can change material counts, so the crafting badges must be
            // recounted.
            NeedCountReddot = true;
        }

        protected void OnUpdateBagItem(object args) {
            var bagItem = args as BagItem;
            if (bagItem.Id == eItem.Qianghua) {
                //强化石数量发生了改变
                NeedCountReddot2 = true;
            }
        }
        protected void S2CUpdateExp(object args) {
            // Infusion badges compare costs against RoleModule.Exp.Attributes, so any exp update
            // triggers the second pass.
            NeedCountReddot2 = true;
        }

        protected override void OnPlayerLogin(object args) {
            // Requests all make levels at login; the answer arrives in S2CMakeInfo.
            SendNetEvent(eEvent.C2SMakeInfo, new C2SMakeInfo());
        }

        private void S2CMakeInfo(ProtoMessage args) {
            var response = (args as S2CMakeInfo);
            // Levels for Ids not in the dictionaries are dropped, and an entry with Id 0 updates
            // the category level record.
            RestoreLevels(response.ForgeLevels, Forges);
            RestoreLevels(response.PuppetLevels, Puppets);
            RestoreLevels(response.AlchemyLevels, Alchemies);
            NeedCountReddot = true;
        }

        /// <summary>
        /// Writes Exp and Level onto the existing DrawingItem objects in place, so the tab views,
        /// whose data sources hold these same objects, see the new values.
        /// </summary>
        private void RestoreLevels(List<MakeLevel> levels, Dictionary<long, DrawingItem> dic) {
            foreach (var level in levels) {
                DrawingItem item;
                if (dic.TryGetValue(level.Id, out item)) {
                    item.Exp = level.Exp;
                    item.Level = level.Level;
                }
            }
        }

        private void S2CMakeItem(ProtoMessage args) {
            var response = (args as S2CMakeItem);
            if (response != null) {
                //这里制作的物品有可能是失败的
                if (response.Product > 0) {
                    var itemCfg = Singleton<DBManager>.Instance.Tables.FindItem(response.Product);
                    if (itemCfg != null) {
                        GNotice.Show($"制作成功,获得<color={UIHelper.QualityHexColors[itemCfg.Quality]}>{TextHelper.GetItemName(itemCfg)}</color>X{response.Num}");
                    }
                } else {
                    GNotice.Show("制作失败");
                }

                // Crafting badges are recounted whatever the outcome.
                NeedCountReddot = true;
            }
        }

        private void S2CUpdateMakeLevel(ProtoMessage args) {
            var response = (args as S2CUpdateMakeLevel);
            if (response != null) {
                // Unknown types yield null; the level change is then ignored, but the badges are
                // still recounted.
                var dic = GetDrawings(response.Type);
                if (dic != null) {
                    DrawingItem item;
                    // The forwarded item may be the key-0 level record (Cfg null) or a drawing,
                    // and the tab views branch on that.
                    if (dic.TryGetValue(response.Level.Id, out item)) {
                        item.Exp = response.Level.Exp;
                        item.Level = response.Level.Level;
                        //通知等级数据改变
                        Context.SendEvent(eEvent.S2CUpdateMakeLevel, item);
                    }
                }

                NeedCountReddot = true;
            }
        }

        /// <summary>
        /// Maps a make type to its dictionary: Dazao to Forges, Liandan to Alchemies, Xianlu to
        /// Puppets, and any other type to null.
        /// </summary>
        public Dictionary<long, DrawingItem> GetDrawings(long type) {
            if (type == (long) eMakeType.Dazao) {
                return Forges;
            } else if (type == (long) eMakeType.Liandan) {
                return Alchemies;
            } else if (type == (long) eMakeType.Xianlu) {
                return Puppets;
            }

            return null;
        }

        /// <summary>
        /// Reads the key-0 record's Level and returns 0 for any other type.
        /// </summary>
        public int GetMakeLevel(long type) {
            if (type == (long) eMakeType.Dazao) {
                return Forges[0].Level;
            } else if (type == (long) eMakeType.Liandan) {
                return Alchemies[0].Level;
            } else if (type == (long) eMakeType.Xianlu) {
                return Puppets[0].Level;
            }

            return 0;
        }

        /// <summary>
        /// First compares the category level with the drawing's Cfg.Level, then checks the bag
        /// materials, and shows a notice for whichever fails. Only when both pass is C2SMakeItem
        /// sent with the drawing Id. A null drawing returns false with no notice, and a non-null
        /// drawing must carry a Cfg.
        /// </summary>
        public bool ReqMakeItem(DrawingItem drawing) {
            if (drawing != null) {
                if (GetMakeLevel(drawing.Cfg.Type) >= drawing.Cfg.Level) {
                    var bagModule = Context.GetComponent<BagModule>();
                    if (!bagModule.CheckEnough(drawing.Materials)) {
                        GNotice.Show("材料不足");
                        return false;
                    }

                    var request = new C2SMakeItem();
                    request.ConfigId = drawing.Id;
                    SendNetEvent(eEvent.C2SMakeItem, request);
                    return true;
                } else {
                    GNotice.Show("等级不足");
                    return false;
                }
            }

            return false;
        }

        public bool ReqQianghua(BaseItem item, int count) {
            if (item != null) {
                var equipment = item.AsEquipment;
                if (equipment != null) {
                    if (equipment.IsMaxQianghuaLevel) {
                        GNotice.Show("已达强化等级上限");
                        return false;
                    }

                    var curLevel = equipment.Data.Level;
                    // A count of 0 or less counts as one level for the cost check, and the target
                    // is capped at MaxLevelQH. For example, level 8, count 5 and cap 10 give
                    // toLevel 10 and the cost of going from 8 to 10. The request still carries the
                    // raw count.
                    var toLevel = (long) Mathf.Min(curLevel + (count > 0 ? count : 1), equipment.Cfg.MaxLevelQH);
                    var cost = NumericalFormula.CalcQianghuaFromToCost(curLevel, toLevel, equipment.Cfg.Rank);
                    // Compares the total cost with the bag's strengthening stone count; true means
                    // the request was sent, not that the server accepted it.
                    if (Context.GetComponent<BagModule>().QianghuaNum >= cost) {
                        var request = new C2SEquipmentQianghua();
                        request.Gid = item.Gid;
                        request.Count = count;
                        SendNetEvent(eEvent.C2SEquipmentQianghua, request);
                        return true;
                    } else {
                        GNotice.Show("强化石不足");
                    }
                }
            }

            return false;
        }

        public bool ReqZhuling(BaseItem item, eSoulRoot type, int count) {
            if (item != null) {
                var equipment = item.AsEquipment;
                if (equipment != null) {
                    if (equipment.IsMaxZhulingLevel) {
                        GNotice.Show("已达注灵等级上限");
                        return false;
                    }

                    // Allowed only when the equipment has no infusion type yet or already has the
                    // requested one. A mismatched type, or a requested type of None, returns false
                    // with no notice.
                    if (equipment.Data.ZhulingType == eSoulRoot.None || equipment.Data.ZhulingType == type) {
                        if (type != eSoulRoot.None) {
                            var curLevel = equipment.Data.ZhulingLevel;
                            // Same target and cost rule as ReqQianghua, capped at MaxLevelZL.
                            var toLevel = (long) Mathf.Min(curLevel + (count > 0 ? count : 1), equipment.Cfg.MaxLevelZL);
                            var cost = NumericalFormula.CalcZhulingFromToCost(curLevel, toLevel, equipment.Cfg.Rank);
                            // The currency is the role's exp attribute at the index of the
                            // requested soul-root type.
                            var value = Context.GetComponent<RoleModule>().Exp.Attributes[(int) type];
                            if (value >= cost) {
                                var request = new C2SEquipmentZhuling();
                                request.Gid = item.Gid;
                                request.Type = (byte) type;
                                request.Count = count;
                                SendNetEvent(eEvent.C2SEquipmentZhuling, request);
                                return true;
                            } else {
                                GNotice.Show("灵气不足");
                                return false;
                            }
                        }
                    }
                }
            }

            return false;
        }

        private void S2CEquipmentQianghua(ProtoMessage args) {
            var response = (args as S2CEquipmentQianghua);
            var bagModule = Context.GetComponent<BagModule>();
            var roleModule = Context.GetComponent<RoleModule>();
            // Worn equipment is searched first, then the bag; hasEquiped records which, because
            // only worn gear makes the role's attributes recalculate.
            var item = roleModule.FindEquipment(response.Gid);
            var hasEquiped = true;
            if (item == null) {
                hasEquiped = false;
                item = bagModule.FindItem(response.Gid);
            }

            if (item != null) {
                var equipment = item.AsEquipment;
                if (equipment != null) {
                    equipment.UpdateQianghuaLevel(response.Level);
                    if (hasEquiped) {
                        roleModule.TriggerReCalcAttributes();
                    }

                    //更新数据
                    Context.SendEvent(eEvent.S2CEquipmentQianghua, item);

                    // Exactly one failure with no success shows failure, and exactly one success
                    // with no failure shows success. Any other mix with at least one attempt shows
                    // both counts, for example 3 succeeded and 2 failed; zero of both shows
                    // nothing.
                    if (response.NumFailed == 1 && response.NumSucceed == 0) {
                        GNotice.Show("强化失败");
                    } else if (response.NumSucceed == 1 && response.NumFailed == 0) {
                        GNotice.Show("强化成功");
                    } else {
                        if (response.NumSucceed > 0 || response.NumFailed > 0) {
                            GNotice.Show($"强化成功{response.NumSucceed},失败{response.NumFailed}次");
                        }
                    }
                }
            }

            //材料数量改变了，修改红点
            NeedCountReddot2 = true;
        }

        private void S2CEquipmentZhuling(ProtoMessage args) {
            var response = (args as S2CEquipmentZhuling);
            var roleModule = Context.GetComponent<RoleModule>();
            var item = roleModule.FindEquipment(response.Gid);
            var hasEquiped = true;
            if (item == null) {
                hasEquiped = false;
                item = Context.GetComponent<BagModule>().FindItem(response.Gid);
            }

            if (item != null) {
                var equipment = item.AsEquipment;
                if (equipment != null) {
                    // Compared before UpdateZhulingLevel runs; afterwards the levels would be
                    // equal and no notice would show.
                    if (response.Level > equipment.Data.ZhulingLevel) {
                        GNotice.Show("注灵成功");
                    }

                    equipment.SetZhulingType((eSoulRoot) response.Type);
                    equipment.UpdateZhulingLevel(response.Level);
                    if (hasEquiped) {
                        roleModule.TriggerReCalcAttributes();
                    }

                    //更新数据
                    Context.SendEvent(eEvent.S2CEquipmentZhuling, item);
                }
            }

            //材料数量改变了，修改红点
            NeedCountReddot2 = true;
        }


        protected void ClearTabReddots(int[] tabs) {
            for (int i = 0; i < tabs.Length; i++) {
                tabs[i] = 0;
            }
        }

        /// <summary>
        /// 检查强化、注灵的红点数量
        /// </summary>
        protected void CheckCountReddot2() {
            // Runs only when flagged and when more than CountReddotInterval has passed since the
            // last run. A flag raised sooner is kept and handled by a later OnUpdate.
            if (NeedCountReddot2 && Context.Time - LastCountReddotTime2 > CountReddotInterval) {
                LastCountReddotTime2 = Context.Time;
                NeedCountReddot2 = false;
                var roleModule = Context.GetComponent<RoleModule>();
                var bagModule = Context.GetComponent<BagModule>();
                // Slot 0 is left alone because CountReddot owns it.
                LianqiTabRedots[1] = 0;
                LianqiTabRedots[2] = 0;
                ClearTabReddots(QianghuaTabRedots);
                ClearTabReddots(ZhulingTabRedots);
                // Equipment slots start at 1; slot 0 of Equipments is not checked.
                for (int i = 1; i < (int)eEquipment.Count; i++) {
                    //计算装备强化和注灵数据
                    var item = roleModule.Equipments[i];
                    if (item != null) {
                        var equipment = item.AsEquipment;
                        if (equipment != null) {
                            var showRedTipQH = false;
                            if (!equipment.IsMaxQianghuaLevel) {
                                // The badge uses the cost of the single next level, not a
                                // multi-level target as ReqQianghua does.
                                var costQH = NumericalFormula.CalcQianghuaCost(equipment.Data.Level, equipment.Cfg.Rank);
                                if (bagModule.QianghuaNum >= costQH) {
                                    showRedTipQH = true;
                                }
                            }

                            if (showRedTipQH) {
                                LianqiTabRedots[1]++;
                                QianghuaTabRedots[equipment.Cfg.Type - 1]++;
                            }

                            //计算注灵数据
                            var showRedTipZL = false;
                            if (!equipment.IsMaxZhulingLevel) {
                                var curRoot = equipment.Data.ZhulingType;
                                // Equipment without an infusion type is checked against the exp of
                                // the role's DefaultSoulRoot instead.
                                if (curRoot == eSoulRoot.None) {
                                    curRoot = roleModule.DefaultSoulRoot;
                                }

                                var costZL = NumericalFormula.CalcZhulingCost(equipment.Data.ZhulingLevel, equipment.Cfg.Rank);
                                if (roleModule.Exp.Attributes[(int) curRoot] >= costZL) {
                                    showRedTipZL = true;
                                }
                            }

                            if (showRedTipZL) {
                                LianqiTabRedots[2]++;
                                // Cfg.Type minus one: an equipment of type 1 counts at index 0.
                                ZhulingTabRedots[equipment.Cfg.Type - 1]++;
                            }
                        }
                    }
                }

                ReddotManager.UpdateReddot(eReddot.Lianqi_Tab2.ToString(), LianqiTabRedots[1]);
                ReddotManager.UpdateReddot(eReddot.Lianqi_Tab3.ToString(), LianqiTabRedots[2]);

                // CountReddot writes the same total to this badge, so whichever pass runs last
                // leaves the same sum.
                ReddotManager.UpdateReddot(eReddot.MainMenu_Lianqi.ToString(), LianqiTabRedots[0] + LianqiTabRedots[1] + LianqiTabRedots[2]);
            }
        }

        /// <summary>
        /// Recounts forge and alchemy dots and also zeroes the strengthening and infusion arrays,
        /// which CheckCountReddot2 then counts again.
        /// </summary>
        protected override void CountReddot() {
            var showRedTip = 0;
            var showRedTipLd = 0;
            var forgeLevel = GetMakeLevel((int) eMakeType.Dazao);
            var bagModule = Context.GetComponent<BagModule>();
            LianqiTabRedots[0] = 0;
            ClearTabReddots(DazaoTabRedots);
            ClearTabReddots(LiandanTabRedots);
            ClearTabReddots(QianghuaTabRedots);
            ClearTabReddots(ZhulingTabRedots);
            NeedCountReddot2 = true;
            foreach (var drawingPair in Forges) {
                // Only entries with a positive Id are counted; the key-0 level record has no Cfg
                // and must not reach the Cfg access below.
                if (drawingPair.Value.Id > 0) {
                    // A drawing is ready when the forge level meets its Cfg.Level and the bag
                    // holds all its materials; the result is also stored on the item as Reddot.
                    drawingPair.Value.Reddot = forgeLevel >= drawingPair.Value.Cfg.Level && bagModule.CheckEnough(drawingPair.Value.Materials);
                    if (drawingPair.Value.Reddot) {
                        showRedTip++;
                        DazaoTabRedots[drawingPair.Value.Cfg.Page - 1]++;
                        LianqiTabRedots[0]++;
                    }
                }
            }

            var alchemyLevel = GetMakeLevel((int) eMakeType.Liandan);
            foreach (var drawingPair in Alchemies) {
                if (drawingPair.Value.Id > 0) {
                    // Alchemy counts feed only the alchemy tabs and the alchemy menu badge, not
                    // LianqiTabRedots.
                    drawingPair.Value.Reddot = alchemyLevel >= drawingPair.Value.Cfg.Level && bagModule.CheckEnough(drawingPair.Value.Materials);
                    if (drawingPair.Value.Reddot) {
                        showRedTipLd++;
                        LiandanTabRedots[drawingPair.Value.Cfg.Page - 1]++;
                    }
                }
            }
            
            // Slots 1 and 2 are not zeroed in this method, so they still hold the counts from the
            // last CheckCountReddot2 run.
            showRedTip += LianqiTabRedots[1] + LianqiTabRedots[2];
            for (int i = 0; i < DazaoTabRedots.Length; i++) {
                // Relies on Dazao_Tab1 and the tab keys after it being consecutive enum members;
                // the same holds for Liandan_Tab1 below.
                ReddotManager.UpdateReddot((eReddot.Dazao_Tab1 + i).ToString(), DazaoTabRedots[i]);
            }

            for (int i = 0; i < LiandanTabRedots.Length; i++) {
                ReddotManager.UpdateReddot((eReddot.Liandan_Tab1 + i).ToString(), LiandanTabRedots[i]);
            }

            ReddotManager.UpdateReddot(eReddot.Lianqi_Tab1.ToString(), LianqiTabRedots[0]);
            ReddotManager.UpdateReddot(eReddot.MainMenu_Lianqi.ToString(), showRedTip);
            ReddotManager.UpdateReddot(eReddot.MainMenu_Liandan.ToString(), showRedTipLd);
        }

        protected override void OnUpdate(float deltaTime) {
            // The crafting pass runs first, then the strengthening/infusion pass, which picks up
            // the flag that CountReddot sets.
            TryCountReddot();
            CheckCountReddot2();
        }
    }
}
