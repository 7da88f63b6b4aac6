/*
 * Models one stack of items in a bag: its row id, count, how and when it was obtained, its table
 * config, and an optional linked object whose state travels as text in ExtraData (only equipment
 * gets one). Items come from the static factories: Restore rebuilds a saved item through
 * RestoreLinkItem, while Create makes a fresh one with a new Gid and no linked object, which
 * SetActive later generates and time-stamps. Use, Add, Scale and SetNum then change the count in
 * place. The reward helpers parse "id:num[:rate]" strings, split on Separator, into items, or pick
 * entries by their rate weights.
 */
using System;
using System.Collections.Generic;
using ZenroNor;
using PelbeRa;

namespace IxneNo.Core
{
    public class BaseItem
    {
        /// <summary>
        /// 物品背包中的唯一Id
        /// </summary>
        public string Gid { get; private set; }

        /// <summary>
        /// 获得时间
        /// </summary>
        public long ObtainTime { get; private set; }

        /// <summary>
        /// 获取方式
        /// </summary>
        public eObtainWay ObtainWay { get; private set; }

        /// <summary>
        /// 物品类型
        /// </summary>
        public eItemType Type { get { return (eItemType)Cfg.Type; } }

        /// <summary>
        /// 物品Id
        /// </summary>
        public long Id { get; private set; }

        /// <summary>
        /// 物品数量
        /// </summary>
        public long Num { get; private set; }

        /// <summary>
        /// 策划配置
        /// </summary>
        public CyvoTra.Item Cfg { get; private set; }

        /// <summary>
        /// 继承物品数据
        /// </summary>
        private ILinkItem mLinkItem;

        /// <summary>
        /// 把额外数据序列化为文本
        /// </summary>
        public string ExtraData
        {
            // Empty when there is no linked object, so only equipment that was restored or
            // generated carries text here.
            get
            {
                if (mLinkItem == null)
                    return "";
                return mLinkItem.ToJson();
            }
        }

        /// <summary>
        /// 装备
        /// </summary>
        public Equipment AsEquipment { get { return mLinkItem == null ? null : mLinkItem as Equipment; } }

        /// <summary>
        /// Refreshes every saved field except Gid from the server row; Cfg is looked up again by
        /// the new Id and must be found, because Type and RestoreLinkItem both read it.
        /// </summary>
        public void Update(BagItem data)
        {
            ObtainTime = data.ObtainTime;
            ObtainWay = (eObtainWay)data.ObtainWay;

            Id = data.Id;
            Num = data.Num;
            Cfg = DBManager.Instance.Tables.FindItem(Id);

            // Runs after ObtainWay and Cfg are set, since the linked object is rebuilt from
            // Cfg.LinkId and ObtainWay.
            RestoreLinkItem(data.ExtraData);
        }

        /// <summary>
        /// Rebuilds the linked object from its saved text. Null or empty text clears it; for an
        /// equipment item a new Equipment is restored from the text; for any other type the current
        /// linked object is left as it is.
        /// </summary>
        private void RestoreLinkItem(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                mLinkItem = null;
                return;
            }

            switch (Type)
            {
                // 装备
                case eItemType.Equipment:
                    mLinkItem = new Equipment();
                    mLinkItem.Restore(Cfg.LinkId, data, ObtainWay);
                    break;
            }
        }

        /// <summary>
        /// 使用物品
        /// </summary>
        public long Use(long count)
        {
            // 物品数量不足就扣除剩余的
            if (Num < count)
            {
                // Example: with Num 3, Use(5) empties the stack and returns 3; with Num 7, Use(5)
                // leaves 2 and returns 5. The return value is what was actually taken.
                long num = Num;
                Num = 0;
                return num;
            }

            Num -= count;
            return count;
        }

        /// <summary>
        /// 添加物品
        /// </summary>
        public void Add(long count)
        {
            // Zero or negative counts are ignored, so Add never lowers Num.
            if (count > 0)
            {
                Num += count;
                // 设置物品更新时间
                if (Type != eItemType.Equipment)
                {
                    // Equipment keeps the time it was first obtained; other stacks record their
                    // latest addition.
                    ObtainTime = TimeHelper.Now;
                }
            }
        }
        
        public void Scale(float factor)
        {
            // Math.Round rounds half to even by default: Num 5 with factor 0.5 gives 2.5 and
            // becomes 2, while Num 3 with factor 0.5 gives 1.5 and becomes 2.
            Num = (long)Math.Round(Num * factor);
        }

        public void SetActive()
        {
            // Create leaves ObtainTime at zero, so the first activation stamps it; a restored time
            // of 1 or more is kept.
            if (ObtainTime < 1)
                ObtainTime = TimeHelper.Now;

            // Only an item with no linked object gets a newly generated one, so restored equipment
            // keeps its saved state.
            if (mLinkItem == null)
            {
                switch (Type)
                {
                    // 装备
                    case eItemType.Equipment:
                        mLinkItem = new Equipment();
                        mLinkItem.Generate(Cfg.LinkId, ObtainWay);
                        break;
                }
            }
        }

        /// <summary>
        /// 设置物品数量
        /// </summary>
        public void SetNum(int num)
        {
            Num = num;
        }

		#region Static members

        /// <summary>
        /// Field separator for "id:num:rate" reward strings, shared by Create and the random
        /// pickers.
        /// </summary>
        public static readonly char[] Separator = { ':' };

        /// <summary>
        /// Six color strings, kept in the order the trailing comments list.
        /// </summary>
        public static readonly string[] QualityColors = 
        {
            "#888888",  // 灰
            "#4BC91A",  // 绿
            "#07B9F3",  // 蓝
            "#ED50FF",  // 紫
            "#FB8127",  // 橙
            "#E85237",  // 红
        };

        /// <summary>
        /// 恢复物品
        /// </summary>
        public static BaseItem Restore(BagItem data)
        {
            // Returns null when the id is not in the item table, so callers must handle a missing
            // item.
            CyvoTra.Item cfg = DBManager.Instance.Tables.FindItem(data.Id);
            if (cfg == null)
            {
                return null;
            }
            return Restore(data.Gid, cfg, data.Num, (eObtainWay)data.ObtainWay, data.ObtainTime, data.ExtraData);
        }

        /// <summary>
        ///  恢复物品
        /// </summary>
        public static BaseItem Restore(string gid, CyvoTra.Item cfg, long num, eObtainWay obtainWay, long obtainTime, string extraData)
        {
            // Gid is taken as given rather than generated, so a restored item keeps its bag
            // identity.
            BaseItem item = new BaseItem();
            item.Gid = gid;
            item.Id = cfg.Id;
            item.ObtainTime = obtainTime;
            item.ObtainWay = obtainWay;
            item.Num = num;
            item.Cfg = cfg;
            item.RestoreLinkItem(extraData);
            return item;
        }

        /// <summary>
        /// 创建物品实例
        /// </summary>
        public static BaseItem Create(long id, long num, eObtainWay obtainWay)
        {
            // Returns null for an id not in the item table.
            CyvoTra.Item cfg = DBManager.Instance.Tables.FindItem(id);
            if (cfg == null)
            {
                return null;
            }

            // ObtainTime stays zero and no linked object is made here; SetActive fills in both
            // later.
            BaseItem item = new BaseItem();
            // 生成全局唯一Id
            item.Gid = System.Guid.NewGuid().ToString();
            item.ObtainWay = obtainWay;

            item.Id = id;
            item.Num = num;
            item.Cfg = cfg;

            return item;
        }

        /// <summary>
        /// 创建物品缓存实例 id:num
        /// </summary>
        /// <param name="infos">"物品Id:数量"</param>
        public static BaseItem Create(string infos, eObtainWay obtainWay)
        {
            // Example: "1001:5:30" gives id 1001 and count 5, and the third field is ignored here.
            // Fewer than two fields throws IndexOutOfRangeException, and a non-numeric field makes
            // long.Parse throw FormatException.
            string[] tab = infos.Split(Separator);
            return Create(long.Parse(tab[0]), long.Parse(tab[1]), obtainWay);
        }

        /// <summary>
        /// 批量添加奖励物品
        /// </summary>
        /// <param name="items">缓存物品列表</param>
        /// <param name="data">item1:num1:rate1@item2:num2:rate2</param>
        public static void AddItems(List<BaseItem> items, List<string> data, eObtainWay obtainWay)
        {
            // Each list entry is one reward string; an id missing from the table puts a null into
            // items.
            foreach (var reward in data)
            {
                items.Add(Create(reward, obtainWay));
            }
        }
        
        /// <summary>
        /// 批量创建缓存物品
        /// </summary>
        /// <param name="data">item1:num1@item2:num2</param>
        public static List<BaseItem> CreateItems(IEnumerable<string> data, eObtainWay obtainWay)
        {
            // Same parsing as AddItems, into a new list in input order.
            List<BaseItem> items = new List<BaseItem>();
            foreach (var info in data)
            {
                items.Add(Create(info, obtainWay));
            }
            return items;
        }
        
        public static BaseItem[] CreateArray(List<string> data, eObtainWay obtainWay)
        {
            // Sized to data.Count so each entry fills the next slot in order.
            BaseItem[] array = new BaseItem[data.Count];
            
            int index = 0;
            foreach (var info in data)
            {
                array[index++] = Create(info, obtainWay);
            }
            return array;
        }

        /// <summary>
        /// 随机奖励物品信息
        /// </summary>
        public static string RandomItem(List<string> data)
        {
            // Returns the chosen string itself, not an item; null or empty data gives null.
            if (data == null || data.Count == 0) return null;

            // A pooled RandomIndex gets one weight per entry, in list order, so the index it
            // returns addresses data directly; an entry with no third field gets weight 0.
            RandomIndex randIndex = RandomIndex.Create();
            randIndex.Reset();
            foreach (var item in data)
            {
                var tab = item.Split(Separator);
                if (tab.Length > 2)
                    randIndex.AddItem(Double.Parse(tab[2]));
                else
                    randIndex.AddItem(0);
            }
            string awardItem = data[randIndex.GetRandom()];
            // Handed back to its pool only after the draw.
            randIndex.Recycle();
            return awardItem;
        }

        /// <summary>
        /// 随机奖励物品
        /// </summary>
        public static List<BaseItem> RandomItems(List<string> data, int num, eObtainWay obtainWay)
        {
            // Null or empty data gives null rather than an empty list.
            if (data == null || data.Count == 0) return null;

            RandomIndex randIndex = RandomIndex.Create();
            randIndex.Reset();
            foreach (var item in data)
            {
                var tab = item.Split(Separator);
                if (tab.Length > 2)
                    randIndex.AddItem(Double.Parse(tab[2]));
                else
                    randIndex.AddItem(0);
            }

            List<BaseItem> items = new List<BaseItem>();
            // Draws until num items are made, so a num of zero or less returns an empty list. Each
            // draw goes through Create, so an unknown id adds a null.
            while (items.Count < num)
            {
                items.Add(Create(data[randIndex.GetRandom()], obtainWay));
            }
            randIndex.Recycle();
            return items;
        }
		#endregion
    }
}
