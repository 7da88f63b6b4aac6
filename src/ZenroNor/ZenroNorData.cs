/*
 * Holds the shared data vocabulary for combat, AI, state-machine and trigger code: a serialisable
 * id/value pair plus enums for attributes, skills, buffs, camps, conditions, parameters and
 * trigger events. No behaviour lives here. The members' numeric values are what gets compared or
 * indexed, so inserting or reordering a member shifts every implicit value after it.
 */
using IxneNo.Core;

using System;

namespace ZenroNor
{
    /// <summary>
    /// Because the struct is marked Serializable and its fields are public, serialisers that honour
    /// the attribute can read and write it. A default instance has Id 0 and Value 0.
    /// </summary>
    [Serializable]
    public struct Numberial
    {
        public int Id;
        public double Value;
    }
    public enum eAttrModifyMode
    {
        None,

        Min,
        Max,
        Cover,
        Multiply,
        Increase,
        Decrease,
        PerIncrease,
        PerDecrease,
        BaseOffset,
        BaseRatio,
    }
    public enum eBtModifyType
    {
        None,

        Running,
        Sucessed,
        Failed,
        ReverseFailed,
        ReverseSuccessed,
        UntilSuccessed,
    }
    public enum eBuffState
    {
        None,

        Palsy,
        Frozen,
        Bleed,
        Zhimang,
    }
    public enum eCamp
    {
        None,

        Camp1,
        Camp2,
    }
    public enum eCompareMode
    {
        /// <summary>
        /// There is no None member, so a default eCompareMode is Equals (0).
        /// </summary>
        Equals,
        NotEqual,
        Greater,
        NotGreater,
        Less,
        NotLess,
        Contains,
        NotContains,
    }
    public enum eConditions
    {
        /// <summary>
        /// Values start at 1 and count up without gaps. For example, AI_RelationLimit_Self is 3,
        /// AI_InSearchRange_True is 9, SM_SkillActionIndex_1 is 13 and SM_Dead_True is 18. Adding a
        /// member before the end renumbers every member after it.
        /// </summary>
        SM_Move_True = 1,
        SM_Move_False,

        AI_RelationLimit_Self,
        AI_RelationLimit_Enemy,
        AI_RelationLimit_Teammate,
        AI_RelationLimit_All,
        AI_RelationLimit_Self_Teammate,
        AI_RelationLimit_None,

        AI_InSearchRange_True,
        AI_InSearchRange_False,

        SM_StartSkillAction_True,
        SM_FinishSkillAction_True,

        SM_SkillActionIndex_1,
        SM_SkillActionIndex_2,
        SM_SkillActionIndex_3,
        SM_SkillActionIndex_4,
        SM_SkillActionIndex_5,

        SM_Dead_True,
    }
    /// <summary>
    /// 灵玉（功法）属性，SkillLevel.Attributes 的下标
    /// </summary>
    public enum eLingyuAttr
    {
        Capacity,
        Attack,
        Defense,
    }
    public enum eLockMode
    {
        None,

        Point,
        Target,
        Direction,
    }
    public enum eMonsterType
    {
        None,

        Normal,
        Boss,
    }
    public enum eParameterType
    {
        Boolean,
        Int32,
        Float,
        Enum,
        EnumMask
    }
    public enum eParameters
    {
        /// <summary>
        /// The hex start makes SM_Move 1, so members run from 1 to SM_Dead at 7 and none is 0. A
        /// default eParameters value matches no member.
        /// </summary>
        SM_Move = 0x01,
        AI_RelationLimit,
        AI_InSearchRange,
        SM_StartSkillAction,
        SM_FinishSkillAction,
        SM_SkillActionIndex,
        SM_Dead,
    }
    public enum eRelationLimit
    {
        Self,
        Enemy,
        Teammate,
    }
    /// <summary>
    /// Count follows the last attribute, so AtkRecover is 32 and Count is 33, which suits a
    /// per-attribute array length. New attributes go before Count to keep that true.
    /// </summary>
    public enum eRoleAttribute
    {
        Health = 0,
        Attack,
        Defense,
        AtkSpeed,
        MoveSpeed,
        HitRate,
        DodgeRate,
        SoulPower,
        /// <summary>
        /// The five elemental attack and defence groups follow the Metal, Wood, Water, Fire, Earth
        /// order of eSoulRoot. The Pro/Def pairs below follow the Palsy, Frozen, Bleed, Zhimang
        /// order of eBuffState.
        /// </summary>
        MetalAtk,
        WoodAtk,
        WaterAtk,
        FireAtk,
        EarthAtk,
        MetalDef,
        WoodDef,
        WaterDef,
        FireDef,
        EarthDef,
        ExtraHurt,
        ExtraMetalHurt,
        ExtraWoodHurt,
        ExtraWaterHurt,
        ExtraFireHurt,
        ExtraEarthHurt,
        PalsyPro,
        PalsyDef,
        FrozenPro,
        FrozenDef,
        BleedPro,
        BleedDef,
        ZhimangPro,
        ZhimangDef,
        AtkRecover,

        Count,
    }
    public enum eRoleBoneName
    {
        None,

        Footer,
        Center,
        Header,
        Bone01,
        Bone02,
        Bone03,
        Bone04,
        Bone05,
        Bone06,
        Bone07,
        Bone08,
    }
    public enum eSceneMainUI
    {
        Empty,

        Home,
        TowerCombat,
        YaoShouSenLinCombat,
        HuanjingCombat,
        CiyuanCombat,
    }
    public enum eSkillActTarget
    {
        Attakcer,
        Defender,
    }
    public enum eSkillHitFormula
    {
        None,

        Damage,
        Recover,
        FireField,
        HurtByConstant,
        HurtByMaxHealth,
        HurtByLostHealth,

        RecoverByConstant,
        RecoverByMaxHealth,
        RecoverByLostHealth,
    }
    /// <summary>
    /// 技能表 Type 列的取值，0 不记录，功法为 1
    /// </summary>
    public enum eSkillType
    {
        None,

        KongfuDeep,
        Attack,
        Weapon,
        Rune,
        SpiritItem,
    }
    public enum eSkillUsage
    {
        SuddenRelease,
        Castspells,
        Passive,
    }
    public enum eSoulRoot
    {
        None,

        Metal,
        Wood,
        Water,
        Fire,
        Earth,
        /// <summary>
        /// With None at 0 and Earth at 5, Count is 6, one more than the number of real roots.
        /// </summary>
        Count
    }
    public enum eTriggerEventName
    {
        None,

        SkillActive,
        SkillActionStart,
        SkillColliderStart,
        SkillColliderHit,
        SkillColliderFinish,
        BeSkillColliderHit,
        OtherSkillActive,
        OtherSkillActionStart,
        /// <summary>
        /// OtherSkillActive is 7, so this member is 9. OtherSkillActionStart already takes 8 by
        /// counting on, so no value is skipped or repeated. Moving OtherSkillActive moves this
        /// value with it.
        /// </summary>
        OtherSkillColliderHit = OtherSkillActive + 2,
    }
}
