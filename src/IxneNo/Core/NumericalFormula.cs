/*
 * Game-balance arithmetic collected as stateless static methods: cave output and upgrade cost,
 * realm breakthrough odds, skill growth, damage and hit rate, experience and drop counts,
 * equipment enhancement and spirit-infusion totals and costs, and equipment score and combat
 * power. Most methods fetch a coefficient list from Singleton<DBManager>.Instance.Globals on every
 * call. The global config must therefore be loaded first, and each list must hold at least as many
 * entries as the highest index read, or List indexing throws ArgumentOutOfRangeException. The
 * skill methods take their coefficients from a GrowFormula instead, and the damage methods use
 * only their arguments. The two range-cost methods loop over the matching single-step cost method.
 */
using ZenroNor;
using IxneNo.Core;
using CyvoTra;
using System.Collections.Generic;
using UnityEngine;

namespace IxneNo.Core
{
    public class NumericalFormula
    {
        //洞府吸收速度 = 等级×DB_全局配置表.HomeProduced[0]＋DB_全局配置表.HomeProduced[1]
        public static double CalcCaveAbsorbSpeed(int level)
        {
            // Linear in level: with HomeProduced = [2, 10], level 5 gives 5×2 + 10 = 20.
            List<double> param = Singleton<DBManager>.Instance.Globals.HomeProduced;
            return level * param[0] + param[1];
        }

        //洞府升级费用 = min(DB_全局配置表.HomeUpgradeCost[0] × ceil (等级/DB_全局配置表.HomeUpgradeCost[1]),DB_全局配置表.HomeUpgradeCost[2])
        public static double CalcCaveUpgradeCost(long level)
        {
            List<long> param = Singleton<DBManager>.Instance.Globals.HomeUpgradeCost;
            // The float division before CeilToInt rounds partial steps up. With HomeUpgradeCost =
            // [100, 5, 1000], level 7 gives ceil(1.4) = 2 and a cost of 200, while level 60 gives
            // 1200, which is capped to 1000. The long operands go through Mathf.Min's float
            // overload, so the result has float precision.
            return Mathf.Min(param[0] * Mathf.CeilToInt((float)level / param[1]), param[2]);
        }

        // 3.3 境界初始概率 = LFtb_State.InitialProbability+ 灵根数量 × DB_State.LingenProbability+ 升级道具个数 * 0.05
        public static double CalcRoleUpgradeProbability(State stateLevel, int soulRootNum, int itemNum)
        {
            // Each upgrade item adds a flat 0.05 regardless of realm. For example,
            // InitialProbability 0.3 and LingenProbability 0.1 with three roots and two items give
            // 0.3 + 0.3 + 0.1 = 0.7. The sum is not clamped, so it can exceed 1.
            return stateLevel.InitialProbability + soulRootNum * stateLevel.LingenProbability + itemNum * 0.05;
        }

        //    3.5 术法成长值_护身 = 术法配置表.Pram1[0]
        //    3.6 术法成长值_闭气 = 术法配置表.Pram1[0] * 当前等级
        //    3.7 术法成长值_筑基 = 术法配置表.Pram1[0] * 当前等级*当前等级
        public static double CalcSkillGrowValue(int level, GrowFormula formula)
        {
            // F selects the growth curve and C holds its coefficients. An F outside 1–6 yields 0,
            // and C must hold three entries for F = 4 and two for F = 5 or 6.
            List<double> param = formula.C;
            if (formula.F == 1) //术法成长值_护身
            {
                return param[0];
            }
            else if (formula.F == 2) //术法成长值_闭气
            {
                return level * param[0];
            }
            else if (formula.F == 3) //术法成长值_筑基
            {
                return level * level * param[0];
            }
            else if (formula.F == 4) //术法成长值_聚灵
            {
                // Level is pushed up to the next multiple of five before the quadratic: level 7
                // becomes 10, and an exact multiple such as 10 still moves up to 15.
                int roundedLevel = level + (5 - level % 5);
                // With C = [1, 2, 3] and level 7 (rounded to 10) this gives 100 + 20 + 3 = 123.
                return param[0] * roundedLevel * roundedLevel + param[1] * roundedLevel + param[2];
            }
            else if (formula.F == 5) //术法成长值_建筑
            {
                return level * param[0] + param[1];
            }
            else if (formula.F == 6) //术法成长值_建筑二
            {
                return level * level * param[0] + param[1];
            }

            return 0;
        }

        //计算技能伤害
        public static double CalcSkillDamage(double atk, double def, double eleAtk, double eleDef, double skillRatio, double eleAddHurt = 0)
        {
            // The skill ratio scales only the base attack; the elemental attack is added unscaled.
            // For example, atk 100, ratio 1.5 and eleAtk 50 give 200.
            var n_atk = atk * skillRatio + eleAtk;
            // Continuing the example with def 150, eleDef 50 and eleAddHurt 0.2: 200²/400 = 100,
            // times 1.2 = 120. Damage approaches the attack value as total defense falls toward
            // zero, and is half of it when total defense equals attack.
            return n_atk * n_atk / (n_atk + def + eleDef) * (1.0 + eleAddHurt);// 伤害= 攻击力^2 / (攻击力 + 防御);
        }

        //计算普通伤害
        public static double CalcNormalDamage(double atk, double def)
        {
            // Same attack²/(attack + defense) curve without skill or elemental terms: 100 attack
            // against 100 defense gives 50, and zero for both divides 0 by 0, giving NaN.
            return atk * atk / (atk + def);
        }

        //炼气经验= 当前等级^3 * DB_全局配置表.LianqiExperience[0] + 当前等级 * DB_全局配置表.LianqiExperience[1]
        public static double CalcLianqiExp(int level)
        {
            List<long> param = Singleton<DBManager>.Instance.Globals.LianqiExperience;
            // Both coefficients scale with level. For example, level 10 with LianqiExperience =
            // [2, 50] gives 1000×2 + 10×50 = 2500.
            return level * level * level * param[0] + level * param[1];
        }

        // 3.9 炼丹经验= 当前等级^3 * DB_全局配置表.LiandanExperience[0] + DB_全局配置表.LiandanExperience[1]
        public static double CalcLiandanExp(int level)
        {
            List<long> param = Singleton<DBManager>.Instance.Globals.LiandanExperience;
            // Unlike the Lianqi curve, the second coefficient is a flat addend and is not
            // multiplied by level, so level 10 with [2, 50] gives 2050.
            return level * level * level * param[0] + param[1];
        }
        //3.10 妖兽试炼经验_1= RoleLevel * DB_全局配置表.MapMonsterExperience[0] + DB_全局配置表.MapMonsterExperience[1] + RateSoulPowerExp
        public static double CalcYaoShouShenLinExp1(int level, double soulPower)
        {
            List<double> param = Singleton<DBManager>.Instance.Globals.MapMonsterExperience;
            // soulPower is added after the linear level term. For example, level 20,
            // MapMonsterExperience = [5, 100] and soulPower 30 give 230.
            return level * param[0] + param[1] + soulPower;
        }
        //3.11 妖兽试炼经验_2= RoleLevel * DB_全局配置表.MapBossExperience[0] + DB_全局配置表.MapBossExperience[1] + RateSoulPowerExp
        public static double CalcYaoShouShenLinExp2(int level, double soulPower)
        {
            List<double> param =  Singleton<DBManager>.Instance.Globals.MapBossExperience;
            // Same shape as the monster formula, but reads MapBossExperience.
            return level * param[0] + param[1] + soulPower;
        }
        // 3.12 妖兽试炼经验_3= (等级 * DB_全局配置表.SaodangExperience[0] + DB_全局配置表.SaodangExperience[1] + RateSoulPowerExp) * DB_全局配置表.SaodangExperience[2] * 等级 / RoleLevel
        public static double CalcYaoShouShenLinExp3(long roleLevel, long level, double soulPower)
        {
            List<double> param = Singleton<DBManager>.Instance.Globals.SaodangExperience;
            // level enters twice, once inside the bracket and again after param[2]. The division
            // by roleLevel is floating-point because the bracket is double. For example, level 10,
            // roleLevel 20, [5, 100, 0.5] and soulPower 0 give 150×0.5×10/20 = 37.5. A roleLevel
            // of 0 yields infinity or NaN rather than an exception.
            return (level * param[0] + param[1] + soulPower) * param[2] * level / roleLevel;
        }
        // 3.13 妖兽试炼掉落_1 = Random.Range（DB_全局配置表.SaodangEquipmentNum[0］, DB_全局配置表.SaodangEquipmentNum[1] + 1）
        public static int CalcYaoShouShenLinDrop1(long roleLevel, long level)
        {
            List<long> param = Singleton<DBManager>.Instance.Globals.SaodangEquipmentNum;
            // The upper SaodangEquipmentNum bound is passed to GRandom.Range plus one, and both
            // bounds are truncated from long to int first.
            return GRandom.Range((int)param[0], (int)param[1] + 1);
        }
        // 3.14 妖兽试炼掉落_2 = 挂机时长 / (RoleLevel * DB_全局配置表.SaodangsStuffNum[0]) + RoleLevel + DB_全局配置表.SaodangsStuffNum[1]
        public static int CalcYaoShouShenLinDrop2(long roleLevel, long level)
        {
            List<long> param = Singleton<DBManager>.Instance.Globals.SaodangsStuffNum;
            // All operands are long, so the first term is integer division. For example, level
            // 3600, roleLevel 10 and SaodangsStuffNum = [60, 2] give 3600/600 = 6, plus 10 and 2,
            // for 14. A zero roleLevel or param[0] throws DivideByZeroException.
            return (int)(level / (roleLevel * param[0]) + roleLevel + param[1]);
        }
        // 3.15 妖兽试炼掉落_3 = 挂机时长 * DB_全局配置表.SaodangsStoneNum[0] / RoleLevel + RoleLevel + DB_全局配置表.SaodangsStoneNum[1]
        public static int CalcYaoShouShenLinDrop3(long roleLevel, long level)
        {
            List<long> param = Singleton<DBManager>.Instance.Globals.SaodangsStoneNum;
            // The multiplication happens before the integer division. For example, level 100,
            // param[0] 3 and roleLevel 40 give 300/40 = 7, then add 40 and param[1].
            return (int)(level * param[0] / roleLevel + roleLevel + param[1]);
        }
        //3.16 妖兽试炼掉落_1 = Random.Range（DB_全局配置表.MapPassEquipmentNum[0], DB_全局配置表.MapPassEquipmentNum[1] + 1）
        public static int CalcYaoShouMissionCompletedDrop1(long roleLevel, long level)
        {
            List<long> param = Singleton<DBManager>.Instance.Globals.MapPassEquipmentNum;
            // Same draw as CalcYaoShouShenLinDrop1, but from MapPassEquipmentNum.
            return GRandom.Range((int)param[0], (int)param[1] + 1);
        }
        //3.17 妖兽试炼掉落_2 =   DB_全局配置表.MapPassStuffNum[0] * MissionLevel / RoleLevel + DB_全局配置表.MapPassStuffNum[1] 
        public static int CalcYaoShouMissionCompletedDrop2(long roleLevel, long level)
        {
            List<long> param = Singleton<DBManager>.Instance.Globals.MapPassStuffNum;
            // Integer arithmetic truncates the ratio. With MapPassStuffNum = [10, 1], level 5 and
            // roleLevel 20, this gives 50/20 = 2, plus 1, for 3. A roleLevel of 0 throws
            // DivideByZeroException.
            return (int)(param[0] * level / roleLevel + param[1]);
        }
        //3.18 妖兽试炼掉落_3 =   DB_全局配置表.MapPassStoneNum[0] * MissionLevel / RoleLevel + DB_全局配置表.MapPassStoneNum[1] 
        public static int CalcYaoShouMissionCompletedDrop3(long roleLevel, long level)
        {
            List<long> param = Singleton<DBManager>.Instance.Globals.MapPassStoneNum;
            // Same integer formula as the stuff drop, reading MapPassStoneNum.
            return (int)(param[0] * level / roleLevel + param[1]);
        }
        //3.19 吸髓概率=	(DB_全局配置表.Xisui[0] - (DB_全局配置表.Xisui[0] /（5-当前灵根数量）* DB_全局配置表.Xisui[1])）/当前灵根数量；
        public static double CalcXisuiPro(int numSoulRoot)
        {
            List<double> param = Singleton<DBManager>.Instance.Globals.XiSui;
            // param[0] is double, so the divisions are floating-point. With XiSui = [1, 0.5] and
            // two roots, the result is (1 − 1/3×0.5)/2 ≈ 0.417. A root count of 0 or 5 zeroes a
            // denominator and gives infinity or NaN instead of throwing.
            return (param[0] - param[0] / (5 - numSoulRoot) * param[1]) / numSoulRoot;
        }
        //3.20 强化成功率 = (1-强化等级×DB_全局配置表.EquipmentUpgradeProbability[0]/100)*(1+成功次数×DB_全局配置表.EquipmentUpgradeProbability[1])
        public static double CalcQianghuaPro(long level, int counter)
        {
            List<double> param = Singleton<DBManager>.Instance.Globals.EquipmentUpgradeProbability;
            // The first factor drops by param[0] percent per enhancement level, and the second
            // rises with the success counter. For example, level 5, counter 2 and [4, 0.1] give
            // 0.8 × 1.2 = 0.96. No clamp is applied, so high levels can make the result zero or
            // negative.
            return (1 - level * param[0] / 100) * (1 + counter * param[1]);
        }
        // 裝備回收靈氣計算
        public static double CalcEquipmentRecycleNum(long level, long rank, long quality)
        {
            List<double> param = Singleton<DBManager>.Instance.Globals.EquipmentRecycling;
            // Both terms scale with rank. For example, rank 2, level 10, quality 3 and
            // EquipmentRecycling = [1.5, 4] give 30 + 24 = 54.
            return rank * level * param[0] + rank * quality * param[1];
        }
        //3.21 属性强化总值 = 基础值 + sum(1,强化等级, 基础值 * 等级 / (DB_全局配置表.EquipmentUpgrade[0] + DB_全局配置表.EquipmentUpgrade[1]* 等级))
        public static double CalcQianghua(long level, double baseValue)
        {
            // The base value is always included once; a level of zero or less returns it unchanged
            // without reading config.
            double totalValue = baseValue;
            if (level > 0)
            {
                List<double> param = Singleton<DBManager>.Instance.Globals.EquipmentUpgrade;
                for (int i = 1; i <= level; i++)
                {
                    // i is int but param is double, so each step adds a fractional bonus. With
                    // baseValue 100, [10, 1] and level 2, the loop adds 100×1/11 ≈ 9.09 and
                    // 100×2/12 ≈ 16.67, for about 125.76.
                    totalValue += baseValue * (i / (param[0] + param[1] * i));
                }
            }
            return totalValue;
        }

        //3.22 强化费用 = （当前强化等级 + 1） * 阶级 * DB_全局配置表.EquipmentUpgradeCost
        public static double CalcQianghuaCost(long level, long rank)
        {
            // The price is for reaching the next level, so level 0 is charged as 1; the increment
            // changes only the local copy. For example, level 0, rank 3 and EquipmentUpgradeCost
            // 10 give 30.
            level++;
            long cost = Singleton<DBManager>.Instance.Globals.EquipmentUpgradeCost;
            return rank * level * cost;
        }

        //3.23 强化被销毁节省费用 = sum(当前强化等级,强化目标等级-1, 强化费用)
        public static double CalcQianghuaFromToCost(long curLevel, long toLevel, long rank)
        {
            double totalCost = 0;
            // Sums the single-step costs from curLevel up to toLevel − 1, and returns 0 when
            // toLevel is not above curLevel. For example, going from 2 to 4 at rank 1 with cost 10
            // adds 30 + 40 = 70.
            while (curLevel < toLevel)
            {
                totalCost += CalcQianghuaCost(curLevel, rank);
                curLevel++;
            }
            return totalCost;
        }

        //3.24 注灵属性总和 = sum(1,注灵等级,（DB_全局配置表.ZhuLingAddition[0] * 阶级 * 阶级 + DB_全局配置表.ZhuLingAddition[1] * 阶级 + DB_全局配置表.ZhuLingAddition[2]) * DB_全局配置表.ZhuLingAddition[3]^(品质-1) *（等级/（DB_全局配置表.ZhuLingAddition[4] + DB_全局配置表.ZhuLingAddition[5] * 等级））)
        public static double CalcZhuling(long level, long rank, long quality)
        {
            // Unlike CalcQianghua, there is no base value: the total starts at 0 and stays 0 for
            // level 0 or less.
            double totalValue = 0;
            if (level > 0)
            {
                List<double> param = Singleton<DBManager>.Instance.Globals.ZhuLingAddition;
                for (int i = 1; i <= level; i++)
                {
                    // The rank quadratic and the quality power are the same for every step; only
                    // the i/(param[4] + param[5]·i) factor varies. Quality 1 makes the power term
                    // 1. Mathf.Pow works in float, so that factor has float precision.
                    totalValue += ((param[0] * rank * rank + param[1] * rank + param[2]) * Mathf.Pow((float)param[3], quality - 1) *
                        (i / (param[4] + param[5] * i)));
                }
            }
            return totalValue;
        }

        //3.25 注灵费用 = （当前注灵等级 + 1）^3 * 阶级 * DB_全局配置表.ZhuLingCost[0] + (当前注灵等级 + 1) * 阶级 * DB_全局配置表.ZhuLingCost[1]
        public static double CalcZhulingCost(long level, long rank)
        {
            // As with the enhancement cost, the charge is for the next level. Level 1 at rank 2
            // with ZhuLingCost = [1, 10] gives 8×2×1 + 2×2×10 = 56.
            level++;
            List<double> param = Singleton<DBManager>.Instance.Globals.ZhuLingCost;
            return level * level * level * rank * param[0] + level * rank * param[1];
        }

        //3.26 注灵被销毁节省费用 = sum(当前注灵等级,目标等级-1, 注灵费用)
        public static double CalcZhulingFromToCost(long curLevel, long toLevel, long rank)
        {
            // Same accumulation as CalcQianghuaFromToCost, using the infusion step cost.
            double totalCost = 0;
            while (curLevel < toLevel)
            {
                totalCost += CalcZhulingCost(curLevel, rank);
                curLevel++;
            }
            return totalCost;
        }

        //命中率 = DB_全局配置表.HitRate[0] + （目标命中 - 自身闪避）/ (DB_全局配置表.HitRate[1] × 目标命中+ DB_全局配置表.HitRate[2] × 自身闪避)
        public static double CalcHitRate(double hitValue, double dodgeValue)
        {
            List<double> param = Singleton<DBManager>.Instance.Globals.HitRate;
            // Equal hit and dodge return exactly param[0]. The result is not clamped, and zero hit
            // with zero dodge makes the denominator 0, giving NaN. For example, HitRate = [0.8, 1,
            // 1], hit 300 and dodge 100 give 0.8 + 200/400 = 1.3.
            return param[0] + (hitValue - dodgeValue) / (param[1] * hitValue + param[2] * dodgeValue);
        }

        //3.30	裝備評分、战力计算相关
        //裝備評分=生命 * DB_全局配置表.EquipmentScore[0] + 攻击 * DB_全局配置表.EquipmentScore[1] + 防御 * DB_全局配置表.EquipmentScore[2] + 命中 * DB_全局配置表.EquipmentScore[3] + 闪避 * DB_全局配置表.EquipmentScore[4] + 五系防御 * DB_全局配置表.EquipmentScore[5] + 五系攻击 * DB_全局配置表.EquipmentScore[7] + 额外伤害加成 * DB_全局配置表.EquipmentScore[6];
        //3.31	战斗力=生命 * DB_全局配置表.CombatPower1[0] + 攻击 * DB_全局配置表.CombatPower1[1] + 防御 * DB_全局配置表.CombatPower1[2] + 命中 * DB_全局配置表.CombatPower1[3] + 闪避 * DB_全局配置表.CombatPower1[4] + 五系防御 * DB_全局配置表.CombatPower1[5] + 五系攻击 * DB_全局配置表.CombatPower1[7] + 额外伤害加成 * DB_全局配置表.CombatPower1[6]
        public static double CalcEquipmentScore(RoleAttrCollection attributes, BitMask soulRoots)
        {
            // Attribute weights follow the index order in the formula above, with param[7] on
            // elemental attack and param[6] on extra damage. The soul-root mask is passed only to
            // TotalEleAttack.
            List<double> param = Singleton<DBManager>.Instance.Globals.EquipmentScore;
            return attributes.Health * param[0] + attributes.Attack * param[1] + attributes.Defense * param[2]
                + attributes.HitRate * param[3] + attributes.DodgeRate * param[4] + attributes.TotalEleDefense() * param[5]
                + attributes.TotalEleAttack(soulRoots) * param[7] + attributes.ExtraHurt * param[6];
        }

        public static double CalcAttrFightPower(RoleAttrCollection attributes, BitMask soulRoots)
        {
            // Same weighting as CalcEquipmentScore, but with the CombatPower1 coefficients; both
            // lists need eight entries.
            List<double> param1 = Singleton<DBManager>.Instance.Globals.CombatPower1;
            return attributes.Health * param1[0] + attributes.Attack * param1[1] + attributes.Defense * param1[2]
                + attributes.HitRate * param1[3] + attributes.DodgeRate * param1[4] + attributes.TotalEleDefense() * param1[5]
                + attributes.TotalEleAttack(soulRoots) * param1[7] + attributes.ExtraHurt * param1[6];
        }

        //3.32	战斗力 - 术法战力计算
        //当前术法战力 = 术法基础成长值 * (初始值 + 等级 * 系数)
        public static double CalcSkillFightPower(SkillLevel skill, GrowFormula formula)
        {
            // Skills flagged IsGongfa contribute no combat power.
            if (skill.IsGongfa) return 0;

            // The F codes here use their own formulas, not those of CalcSkillGrowValue. F 2 needs
            // three coefficients (C = [10, 1, 0.5] at level 4 gives 10×(1 + 2) = 30), F 3 is
            // linear in level, and any other F gives 0.
            List<double> param = formula.C;
            if (formula.F == 1) //术法成长值_护身
            {
                return param[0];
            }
            else if (formula.F == 2) //术法成长值_闭气
            {
                return param[0] * (param[1] + skill.Level * param[2]);
            }
            else if (formula.F == 3) //术法成长值_筑基
            {
                return param[0] * skill.Level;
            }
            return 0;
        }

        // 3.33 修炼塔经验 = （角色等级 * 角色等级 * DB_全局配置表.TimeTowerProduced[0] + 角色等级 * DB_全局配置表.TimeTowerProduced[1] + DB_全局配置表.TimeTowerProduced[2]) / (DB_全局配置表.TimeTowerProduced[3] + DB_全局配置表.TimeTowerProduced[4] * 角色等级） + 修炼塔经验加成
        public static double CalcTowerAbsorbSpeed(int roleLevel, double soulPower)
        {
            List<double> param = Singleton<DBManager>.Instance.Globals.TimeTowerProduced;
            // soulPower is added after the quotient and is not divided. For example, roleLevel 10,
            // TimeTowerProduced = [1, 2, 80, 10, 1] and soulPower 5 give (100 + 20 + 80)/20 + 5 =
            // 15.
            return (param[0] * roleLevel * roleLevel + param[1] * roleLevel + param[2]) / (param[3] + param[4] * roleLevel) + soulPower;
        }

    }
}
