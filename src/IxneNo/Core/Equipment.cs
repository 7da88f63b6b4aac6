/*
 * Models one piece of equipment as a JsonEquipment of levels and attributes, paired with its
 * config row, which is looked up by id. Generate rolls fresh attributes from the config and the
 * rank table. Restore parses saved JSON and then rewrites every attribute value from the tables,
 * so the save supplies only names, types and levels. The Zhuling attack and defence items are
 * created only by UpdateZhulingAttributes, which Restore and UpdateZhulingLevel call. The two
 * score methods share one static attribute collection to sum attributes into a score.
 */
using ZenroNor;
using CyvoTra;
using System.Collections.Generic;
using LitJson;
using System;

namespace IxneNo.Core
{
    /// <summary>
    /// One attribute entry: the role attribute it touches, its category (Base, Additional or
    /// Zhuling) and its amount. Create only fills the three fields.
    /// </summary>
    public class AttrItem
    {
        public eAttrType Type;
        public eRoleAttribute Name;
        public double Value;
        public static AttrItem Create(eAttrType type, eRoleAttribute name, double value)
        {
            AttrItem item = new AttrItem();
            item.Type = type;
            item.Name = name;
            item.Value = value;
            return item;
        }
    }

    /// <summary>
    /// An id and level pair; JsonEquipment keeps a list of these as GemStones.
    /// </summary>
    public class EquipSlot
    {
        public long Id;
        public long Level;
    }

    /// <summary>
    /// The persisted shape of an equipment. ToJson writes this object with LitJson and Restore
    /// reads it back, so renaming or retyping a field changes the saved format.
    /// </summary>
    public class JsonEquipment
    {
        public eSoulRoot ZhulingType;
        public long Level;
        public long ZhulingLevel;
        public long DivineStone;
        public AttrItem BaseAttribute;
        public List<AttrItem> RandomAttributes;
        public List<EquipSlot> GemStones;
    }

    public class Equipment : ILinkItem
    {
        /// <summary>
        /// GenerateAttributes indexes this with Cfg.Type - 1, so config types 1 to 6 map in order
        /// to Attack through SoulPower, and any other type throws IndexOutOfRangeException.
        /// </summary>
        public static readonly eRoleAttribute[] POSITION_ATTR = new eRoleAttribute[6] {
            eRoleAttribute.Attack,
            eRoleAttribute.Defense,
            eRoleAttribute.Health,
            eRoleAttribute.DodgeRate,
            eRoleAttribute.HitRate,
            eRoleAttribute.SoulPower
        };

        /// <summary>
        /// Parses an id and a weight from the first two parts of a split on BaseItem.Separator.
        /// Malformed numbers make long.Parse or double.Parse throw, and fewer than two parts throws
        /// an index error.
        /// </summary>
        class RandomSkillItem : IWeight
        {
            public long Id { get; private set; }
            public double Weight { get; private set; }

            public RandomSkillItem(string data)
            {
                string[] arr = data.Split(BaseItem.Separator);
                Id = long.Parse(arr[0]);
                Weight = double.Parse(arr[1]);
            }
        }

        public long BaseScore { get; private set; }
        /// <summary>
        /// Starts at -1 so that a first CalcBaseScore call with any non-negative frameCount
        /// computes rather than returning the unset BaseScore.
        /// </summary>
        public long LastCountBaseScore { get; private set; } = -1;
        /// <summary>
        /// Both compare against config maxima, so Data and Cfg must already be set by Generate or
        /// Restore.
        /// </summary>
        public bool IsMaxQianghuaLevel { get { return Data.Level >= Cfg.MaxLevelQH; } }
        public bool IsMaxZhulingLevel { get { return Data.ZhulingLevel >= Cfg.MaxLevelZL; } }

        public JsonEquipment Data { get; private set; }
        public CyvoTra.Equipment Cfg { get; private set; }
        public AttrItem ZhulingAtk { get; private set; }
        public AttrItem ZhulingDef { get; private set; }
        public SkillLevel DivineStone { get; private set; } //神石

        private AttrItem mFinalAttribute;
        public AttrItem FinalAttribute
        {
            get
            {
                // Built once from the base attribute at the current Qianghua level. Later level
                // changes must go through UpdateQianghuaLevel, which updates this same object's
                // Value.
                if (null == mFinalAttribute)
                {
                    mFinalAttribute = new AttrItem();
                    mFinalAttribute.Name = Data.BaseAttribute.Name;
                    mFinalAttribute.Type = Data.BaseAttribute.Type;
                    mFinalAttribute.Value = NumericalFormula.CalcQianghua(Data.Level, Data.BaseAttribute.Value);
                }
                return mFinalAttribute;
            }
        }


        /// <summary>
        /// Shared by every Equipment and reset at the start of each score calculation, so score
        /// calls on any two equipments must not overlap.
        /// </summary>
        private static readonly RoleAttrCollection TempRoleAttr = new RoleAttrCollection();
        /// <summary>
        /// Sums the Qianghua-scaled base attribute, both Zhuling items and every random attribute.
        /// It turns that total into a score for the given soul roots and adds the divine stone's
        /// fight power when one is set.
        /// </summary>
        public long CalcScore(BitMask soulRoots)
        {
            TempRoleAttr.Reset();
            TempRoleAttr.AddAttribute(FinalAttribute);
            TempRoleAttr.AddAttribute(ZhulingAtk);
            TempRoleAttr.AddAttribute(ZhulingDef);
            if(null != Data.RandomAttributes && Data.RandomAttributes.Count > 0)
            {
                foreach (var attr in Data.RandomAttributes)
                {
                    TempRoleAttr.AddAttribute(attr);
                }
            }
            // The formula result is truncated to a whole number before the divine stone power is
            // added.
            var score = (long)NumericalFormula.CalcEquipmentScore(TempRoleAttr, soulRoots);
            if (null != DivineStone)
            {
                score += DivineStone.CalcFightPower();
            }
            return score;
        }

        /// <summary>
        /// Like CalcScore, but it uses the unscaled base attribute, leaves out the Zhuling items
        /// and caches the result per frame. A second call with the same frameCount returns the
        /// stored score even if soulRoots differ; for example, calls with frames 10, 10 and 11
        /// compute, reuse, then compute again.
        /// </summary>
        public long CalcBaseScore(BitMask soulRoots, int frameCount)
        {
            if(LastCountBaseScore == frameCount)
            {
                return BaseScore;
            }
            LastCountBaseScore = frameCount;
            TempRoleAttr.Reset();
            TempRoleAttr.AddAttribute(Data.BaseAttribute);
            if (null != Data.RandomAttributes && Data.RandomAttributes.Count > 0)
            {
                foreach (var attr in Data.RandomAttributes)
                {
                    TempRoleAttr.AddAttribute(attr);
                }
            }
            BaseScore = (long)NumericalFormula.CalcEquipmentScore(TempRoleAttr, soulRoots);
            if (null != DivineStone)
            {
                BaseScore += DivineStone.CalcFightPower();
            }
            return BaseScore;
        }

        /// <summary>
        /// Keeps Data.Level and FinalAttribute in step; setting Data.Level directly would leave
        /// FinalAttribute at its old value.
        /// </summary>
        public void UpdateQianghuaLevel(long level)
        {
            Data.Level = level;
            FinalAttribute.Value = NumericalFormula.CalcQianghua(level, Data.BaseAttribute.Value);
        }

        public void UpdateZhulingLevel(long level)
        {
            Data.ZhulingLevel = level;
            UpdateZhulingAttributes();
        }

        /// <summary>
        /// The formula result is truncated to int.
        /// </summary>
        public int CalcRecycleNum()
        {
            return (int)NumericalFormula.CalcEquipmentRecycleNum(Data.Level, Cfg.Rank, Cfg.Quality);
        }

        /// <summary>
        /// Only the first type sticks: once ZhulingType is anything but None, later calls do
        /// nothing. It does not recompute ZhulingAtk or ZhulingDef.
        /// </summary>
        public void SetZhulingType(eSoulRoot type)
        {
            if(Data.ZhulingType == eSoulRoot.None)
            {
                Data.ZhulingType = type;
            }
        }

        /// <summary>
        /// Each soul root picks its own attack and defence attribute pair, and both get the same
        /// value from Zhuling level, rank and quality. The items are created once and afterwards
        /// only their Value changes, so the attribute names chosen at creation stay. With None or
        /// any unlisted type nothing happens, and any existing items keep their values.
        /// </summary>
        public void UpdateZhulingAttributes()
        {
            switch(Data.ZhulingType)
            {
                case eSoulRoot.Metal:
                    {
                        var value = NumericalFormula.CalcZhuling(Data.ZhulingLevel, Cfg.Rank, Cfg.Quality);
                        if (null == ZhulingAtk)
                        {
                            ZhulingAtk = AttrItem.Create(eAttrType.Zhuling, eRoleAttribute.MetalAtk, value);
                            ZhulingDef = AttrItem.Create(eAttrType.Zhuling, eRoleAttribute.MetalDef, value);
                        }
                        else
                        {
                            ZhulingAtk.Value = value;
                            ZhulingDef.Value = value;
                        }
                    }
                    break;
                case eSoulRoot.Wood:
                    {
                        var value = NumericalFormula.CalcZhuling(Data.ZhulingLevel, Cfg.Rank, Cfg.Quality);
                        if (null == ZhulingAtk)
                        {
                            ZhulingAtk = AttrItem.Create(eAttrType.Zhuling, eRoleAttribute.WoodAtk, value);
                            ZhulingDef = AttrItem.Create(eAttrType.Zhuling, eRoleAttribute.WoodDef, value);
                        }
                        else
                        {
                            ZhulingAtk.Value = value;
                            ZhulingDef.Value = value;
                        }
                    }
                    break;
                case eSoulRoot.Water:
                    {
                        var value = NumericalFormula.CalcZhuling(Data.ZhulingLevel, Cfg.Rank, Cfg.Quality);
                        if (null == ZhulingAtk)
                        {
                            ZhulingAtk = AttrItem.Create(eAttrType.Zhuling, eRoleAttribute.WaterAtk, value);
                            ZhulingDef = AttrItem.Create(eAttrType.Zhuling, eRoleAttribute.WaterDef, value);
                        }
                        else
                        {
                            ZhulingAtk.Value = value;
                            ZhulingDef.Value = value;
                        }
                    }
                    break;
                case eSoulRoot.Fire:
                    {
                        var value = NumericalFormula.CalcZhuling(Data.ZhulingLevel, Cfg.Rank, Cfg.Quality);
                        if (null == ZhulingAtk)
                        {
                            ZhulingAtk = AttrItem.Create(eAttrType.Zhuling, eRoleAttribute.FireAtk, value);
                            ZhulingDef = AttrItem.Create(eAttrType.Zhuling, eRoleAttribute.FireDef, value);
                        }
                        else
                        {
                            ZhulingAtk.Value = value;
                            ZhulingDef.Value = value;
                        }
                    }
                    break;
                case eSoulRoot.Earth:
                    {
                        var value = NumericalFormula.CalcZhuling(Data.ZhulingLevel, Cfg.Rank, Cfg.Quality);
                        if (null == ZhulingAtk)
                        {
                            ZhulingAtk = AttrItem.Create(eAttrType.Zhuling, eRoleAttribute.EarthAtk, value);
                            ZhulingDef = AttrItem.Create(eAttrType.Zhuling, eRoleAttribute.EarthDef, value);
                        }
                        else
                        {
                            ZhulingAtk.Value = value;
                            ZhulingDef.Value = value;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Writes only Data. The config id and obtain way that Restore needs are not in it and must
        /// be stored alongside.
        /// </summary>
        public string ToJson()
        {
            return JsonMapper.ToJson(Data);
        }

        public void GenerateAttributes(eObtainWay obtainWay)
        {
            // Does nothing when Cfg is null, leaving Data as it was.
            if (null != Cfg)
            {
                Data = new JsonEquipment();
                // Made items take the forge value, all other ways the drop value, as Restore does.
                Data.BaseAttribute = AttrItem.Create(eAttrType.Base, POSITION_ATTR[Cfg.Type - 1], obtainWay == eObtainWay.Make ? Cfg.ForgeAttribute : Cfg.DropAttribute);
                // Rank rows are keyed by quality times 100 plus rank; for example, quality 3 and
                // rank 5 give 305. Without a row, RandomAttributes stays null.
                var rank = Singleton<DBManager>.Instance.Tables.FindEquipmentRank(Cfg.Quality * 100 + Cfg.Rank);
                if (null != rank)
                {
                    var randomIndex = RandomIndex.Create();
                    // Caps the loop at 11 draws: the counter reaches -1 after the eleventh add, so
                    // the loop ends even if Quality is larger.
                    int maxCnt = 10;
                    // Copied so that zeroing picked entries leaves the rank row's own Weights
                    // untouched.
                    var weights = new List<long>(rank.Weights);
                    var attrValues = obtainWay == eObtainWay.Drop ? rank.DropAttributes : rank.ForgeAttributes;
                    Data.RandomAttributes = new List<AttrItem>();
                    // Draws one attribute per point of Quality. Zeroing the drawn weight keeps an
                    // attribute from being drawn twice while nonzero weights remain. The drawn
                    // index serves both as the eRoleAttribute value and as the index into the
                    // value array.
                    while (Data.RandomAttributes.Count < Cfg.Quality)
                    {
                        var randomIndexVal = randomIndex.Init(weights).GetRandom();
                        var item = AttrItem.Create(eAttrType.Additional, (eRoleAttribute)randomIndexVal, attrValues[randomIndexVal]);
                        weights[randomIndexVal] = 0;
                        Data.RandomAttributes.Add(item);
                        if (--maxCnt < 0) break;
                    }
                    randomIndex.Recycle();
                    // Orders the random attributes by ascending eRoleAttribute value.
                    Data.RandomAttributes.Sort((a, b) =>
                    {
                        return a.Name < b.Name ? -1 : 1;
                    });
                }
            }
        }

        /// <summary>
        /// Overwrites saved values with current table values. The base value comes from Cfg and
        /// each random value from the rank row at the index given by its Name. For random values,
        /// Drop takes drop values and every other way, Make included, takes forge values, the same
        /// split GenerateAttributes uses.
        /// </summary>
        private void RestoreAttributes(eObtainWay obtainWay)
        {
            if (null != Data)
            {
                var rank = Singleton<DBManager>.Instance.Tables.FindEquipmentRank(Cfg.Quality * 100 + Cfg.Rank);
                // With no rank entry, generation left the random attributes out, so none are restored.
                var attrValues = null == rank ? null : obtainWay == eObtainWay.Drop ? rank.DropAttributes : rank.ForgeAttributes;
                Data.BaseAttribute.Value = obtainWay == eObtainWay.Make ? Cfg.ForgeAttribute : Cfg.DropAttribute;
                if (null != attrValues && null != Data.RandomAttributes)
                {
                    foreach (var attr in Data.RandomAttributes)
                    {
                        attr.Value = attrValues[(int)attr.Name];
                    }
                }
            }
        }

        /// <summary>
        /// Order matters: Cfg must be set before RestoreAttributes reads it, and the Zhuling items
        /// are rebuilt last from the restored type and level.
        /// </summary>
        public void Restore(long configId, string data, eObtainWay obtainWay)
        {
            Cfg = Singleton<DBManager>.Instance.Tables.FindEquipment(configId);
            Data = JsonMapper.ToObject<JsonEquipment>(data);
            RestoreAttributes(obtainWay);
            UpdateZhulingAttributes();
        }

        /// <summary>
        /// Unlike Restore, this leaves ZhulingAtk and ZhulingDef null until UpdateZhulingLevel or
        /// UpdateZhulingAttributes is called.
        /// </summary>
        public void Generate(long configId, eObtainWay obtainWay)
        {
            Cfg = Singleton<DBManager>.Instance.Tables.FindEquipment(configId);
            GenerateAttributes(obtainWay);
        }

    }
}
