/*
 * Turns a Panacea config row into a stack of a given size, with attribute modifiers that scale
 * with that size. Attribute definitions are parsed from the config's JSON strings once per config
 * id and cached in a static dictionary shared by all instances. The matching bag item is likewise
 * built once from the item table. Create builds one modifier per parsed attribute, and Restore and
 * AddNum later rescale those same modifiers in place.
 */
using System.Collections.Generic;
using CyvoTra;
using ZenroNor;
using LitJson;

namespace IxneNo.Core
{
    public class PanaceaAttribute
    {
        public int Id;
        public int Type;
        public double Value;
    }

    public class Panacea
    {
        /// <summary>
        /// Keyed by config id. It is filled on first request and nothing here clears it.
        /// </summary>
        static Dictionary<long, List<PanaceaAttribute>> mAttributes = new Dictionary<long, List<PanaceaAttribute>>();

        public long ConfigId { get { return Cfg.Id; } }
        public long Type { get { return Cfg.Type; } }
        public long Num { get; private set; }

        public CyvoTra.Panacea Cfg { get; private set; }
        public List<AttrModifier> Modifiers { get; private set; }

        static Dictionary<long, BaseItem> mPanaceaItems = new Dictionary<long, BaseItem>();
        public BaseItem Item
        {
            get
            {
                // Filled on the first read by scanning every item row of type Panacea and keying
                // it by LinkId, the panacea config id it links to. A panacea with no linking item
                // row makes the indexer throw KeyNotFoundException.
                if(mPanaceaItems.Count == 0)
                {
                    foreach(var item in Singleton<DBManager>.Instance.Tables.Items)
                    {
                        if(item.Type == (long)eItemType.Panacea)
                        {
                            mPanaceaItems[item.LinkId] = BaseItem.Create(item.Id, 1, eObtainWay.None);
                        }
                    }
                }
                return mPanaceaItems[Cfg.Id];
            }
        }

        public static List<PanaceaAttribute> GetAttributes(CyvoTra.Panacea cfg)
        {
            List<PanaceaAttribute> attrs;
            if (!mAttributes.TryGetValue(cfg.Id, out attrs))
            {
                attrs = new List<PanaceaAttribute>();
                foreach (var json in cfg.Attributes)
                {
                    attrs.Add(JsonMapper.ToObject<PanaceaAttribute>(json));
                }
                mAttributes[cfg.Id] = attrs;
            }
            return attrs;
        }

        public static Panacea Create(long configId, long num = 1)
        {
            return Create(Singleton<DBManager>.Instance.Tables.FindPanacea(configId), num);
        }

        public static Panacea Create(CyvoTra.Panacea cfg, long num)
        {
            Panacea panacea = new Panacea();
            panacea.Cfg = cfg;
            panacea.Num = num;
            panacea.Modifiers = new List<AttrModifier>();
            var attributes = GetAttributes(cfg);
            if (null != attributes && attributes.Count > 0)
            {
                foreach (var attr in attributes)
                {
                    if (null == attr) continue;
                    // Base-type attributes become a flat offset and every other type a ratio. The
                    // value is multiplied by the stack size; for example, 5 per unit with num 3
                    // gives 15.
                    panacea.Modifiers.Add(AttrModifier.Create(attr.Id, attr.Value * num, attr.Type == (int)eAttrType.Base ? eAttrModifyMode.BaseOffset : eAttrModifyMode.BaseRatio));
                }
            }
            return panacea;
        }

        protected void UpdateAttributes()
        {
            var attributes = GetAttributes(Cfg);
            if (null != attributes && attributes.Count > 0)
            {
                // Relies on Modifiers lining up index for index with the cached attribute list, as
                // Create built them. It rescales values but never adds or removes modifiers.
                for (int i = 0; i < attributes.Count; i++)
                {
                    Modifiers[i].SetValue(attributes[i].Value * Num);
                }
            }
        }

        public void Restore(long num)
        {
            Num = num;
            UpdateAttributes();
        }

        public void AddNum(long num)
        {
            // Zero or negative amounts are ignored, so here the stack can only grow; Restore is
            // the way to set a smaller count.
            if (num > 0)
            {
                Num += num;
                UpdateAttributes();
            }
        }
    }
}
