/*
 * Defines the numeric ids shared by protocol messages and in-process events, plus enums for items,
 * equipment, crafting, obtain routes and red-dot markers. Ids are grouped by range: the 100s and
 * 200s for account requests and replies, the 1000s and 2000s for game requests and replies, the
 * 3000s for pushed messages, the 5000s for M2S messages, and 10000 upward for internal events.
 * Within paired blocks a reply sits a fixed offset above its request, for example C2SLogin 1001
 * and S2CLogin 2001.
 */
using IxneNo.Core;

namespace IxneNo.Core
{
    #region 事件
    /// <summary>
    /// Every member except Role_OnRelive has an explicit value, so moving lines changes nothing,
    /// but editing a number changes the id that every user of that member sees.
    /// </summary>
    public enum eEvent
    {
        //账号管理协议
        //客户端发送
        C2SGm = 100,
        C2SLoginAccount = 101,
        C2SCreateRole = 102,

        //服务器返回
        S2CLoginAccount = 201,
        /// <summary>
        /// Account replies sit 100 above their requests, as with C2SCreateRole 102 and
        /// S2CCreateRole 202, rather than 1000.
        /// </summary>
        S2CCreateRole = 202,

        //游戏协议
        //客户端发送
        C2SHeartBeat = 1000,
        /// <summary>
        /// Game requests run from 1000 to 1044 without gaps, and each has a slot exactly 1000
        /// higher in the reply block.
        /// </summary>
        C2SLogin = 1001,
        C2SBackHome = 1002,
        C2SRoleStartMove = 1003,
        C2SRoleStopMove = 1004,
        C2SRoleUseSkill = 1005,
        C2SCaveInfo = 1006,
        C2SCaveSettings = 1007,
        C2SXisui = 1008,
        C2SUpgradeCave = 1009,
        C2SUpgradeLevel = 1010,
        C2SUpgradeLvSettings = 1011,
        C2SMakeItem = 1012,
        C2SBagInfo = 1013,
        C2SUseItem = 1014,
        C2STowerInfo = 1015,
        C2STowerSettings = 1016,
        C2SUpgradeSkill = 1017,
        C2SMakeInfo = 1018,
        C2SRemovePanacea = 1019,
        C2SRecycleEquipSettings = 1020,
        C2SYaoShouSenLinInfo = 1021,
        C2SEnterYaoShouSenLin = 1022,
        C2SHuanjingInfo = 1023,
        C2SEnterHuanjing = 1024,
        C2SSelectHuanjingDifficulty = 1025,
        C2SCiyuanInfo = 1026,
        C2SEnterCiyuan = 1027,
        C2SSceneReady = 1028,
        C2SEnterTower = 1029,
        C2SGainHuanjingRewards = 1030,
        C2SGainCiyuanRewards = 1031,
        C2SEquipmentQianghua = 1032,
        C2SEquipmentZhuling = 1033,
        C2SSaodangYaoShouSenLin = 1034,
        C2STaskInfo = 1035,
        C2SGainTaskReward = 1036,
        C2SShopInfo = 1037,
        C2SBuyShopItem = 1038,
        C2SRanking = 1039,
        C2SRankingReward = 1040,
        C2SCollectLSInfo = 1041,
        C2SCollectLS = 1042,
        C2SMailList = 1043,
        C2SNextYaoShouLevel = 1044,

        //服务器返回
        S2CHeartBeat = 2000,
        S2CLogin = 2001,
        /// <summary>
        /// This is the 2002 slot opposite C2SBackHome at 1002 but under a different name, so
        /// matching requests to replies by name alone misses this pair.
        /// </summary>
        S2CChangeScene = 2002,
        S2CRoleStartMove = 2003,
        S2CRoleStopMove = 2004,
        S2CRoleUseSkill = 2005,
        S2CCaveInfo = 2006,
        S2CCaveSettings = 2007,
        S2CXisui = 2008,
        S2CUpgradeCave = 2009,
        S2CUpgradeLevel = 2010,
        S2CUpgradeLvSettings = 2011,
        S2CMakeItem = 2012,
        S2CBagInfo = 2013,
        S2CUseItem = 2014,
        S2CTowerInfo = 2015,
        S2CTowerSettings = 2016,
        S2CUpgradeSkill = 2017,
        S2CMakeInfo = 2018,
        S2CRemovePanacea = 2019,
        S2CRecycleEquipSettings = 2020,
        S2CYaoShouSenLinInfo = 2021,
        S2CEnterYaoShouSenLin = 2022,
        S2CHuanjingInfo = 2023,
        S2CEnterHuanjing = 2024,
        S2CSelectHuanjingDifficulty = 2025,
        S2CCiyuanInfo = 2026,
        S2CEnterCiyuan = 2027,
        S2CSceneReady = 2028,
        S2CEnterTower = 2029,
        S2CGainHuanjingRewards = 2030,
        S2CGainCiyuanRewards = 2031,
        S2CEquipmentQianghua = 2032,
        S2CEquipmentZhuling = 2033,
        S2CSaodangYaoShouSenLin = 2034,
        S2CTaskInfo = 2035,
        S2CGainTaskReward = 2036,
        S2CShopInfo = 2037,
        S2CBuyShopItem = 2038,
        S2CRanking = 2039,
        S2CRankingReward = 2040,
        S2CCollectLSInfo = 2041,
        S2CCollectLS = 2042,
        S2CMailList = 2043,
        S2CNextYaoShouLevel = 2044,

        //服务器主动推送
        S2CRoleEnterScene = 3001,
        S2CRoleExitScene = 3002,
        S2CUpdateExp = 3003,
        S2CUpdateBagItems = 3004,
        S2CSkillHitResult = 3005,
        S2CUpdateMakeLevel = 3006,
        S2CUpdateEquipment = 3007,
        S2CUpdatePanacea = 3008,
        S2CUpdateRoleHealth = 3009,
        /// <summary>
        /// The 3000 block also holds C2S-prefixed names (3010, 3014 to 3017, 3019, 3020, 3034 to
        /// 3036), so a range check alone does not separate them by prefix.
        /// </summary>
        C2SRecycleEquipment = 3010,
        S2CHuanjingResult = 3011,
        S2CRoleDie = 3012,
        S2CRoleRelive = 3013,
        C2SReliveNow = 3014,
        C2SAddCiyuanCount = 3015,
        C2SAddYaoShouSenLinCount = 3016,
        C2SAddHuanjingCount = 3017,
        S2CCiyuanResult = 3018,
        C2SAddTowerCount = 3019,
        C2STowerBuffs = 3020,
        S2CUpdateTasks = 3021,
        S2CUpdateShopItems = 3032,
        S2CYaoShouChallengeResult = 3033,
        C2SAttackPlayer = 3034,
        C2SOperateMail = 3035,
        C2SActiveTowerBuff = 3036,
        S2CTowerBuffs = 3037,
        S2COfflineReward = 3038,
        S2CNotice = 3039,

        //M服务器协议
        M2SResponse = 5000,
        M2SMail = 5001,
        M2SNotice = 5002,
        M2SFrozen = 5003,
        M2SStopServer = 5004,
        M2SRestartServer = 5005,
        M2SSetWhitelist = 5006,
        M2SSetFullLevel = 5007,


        //内部消息
        ProtoEnd = 10000,
        StateMachine_OnReady = 10001,
        StateMachine_OnEnterState = 10002,
        StateMachine_OnExitState = 10003,

        /// <summary>
        /// View events come in show and hide pairs from 10004 to 10011, with the show event on the
        /// even number.
        /// </summary>
        View_OnShow = 10004,//界面显示
        View_OnHide = 10005,//界面隐藏
        View_OnChildShow = 10006,
        View_OnChildHide = 10007,
        View_OnTabViewShow = 10008,
        View_OnTabViewHide = 10009,
        View_OnWindowShow = 10010,
        View_OnWindowHide = 10011,

        Network_OnStatusChange = 10012,
        Login_OnLoginAccount = 10013,
        Login_OnSelectServer = 10014,

        Server_OnStart = 10015,//服务器启动
        Server_OnStop = 10016,//服务器停止
        Server_OnStore = 10017,//服务器下线
        Server_OnRestore = 10018,//服务器上线

        /// <summary>
        /// Player events run from 10019 to 10029.
        /// </summary>
        Player_OnLogin = 10019,//玩家登录
        Player_OnLogout = 10020,//玩家退出
        Player_OnStore = 10021,//玩家下线
        Player_OnRestore = 10022,//玩家上线
        Player_OnEnterScene = 10023,//玩家进入场景
        Player_OnExitScene = 10024,//玩家退出场景
        Player_OnAddNewSkill = 10025,//添加新技能
        Player_OnUpdateBagItem = 10026,//更新背包物品
        Player_OnUpdateEquipment = 10027,//更新装备
        Player_OnUpdateFightPower = 10028,//更新战力
        Player_OnUpdateAttributes = 10029,//更新属性

        Role_OnDie = 10030,//角色死亡
        /// <summary>
        /// With no explicit value this takes Role_OnDie plus one, 10031; a member inserted between
        /// the two would become 10032 and clash with Role_OnEnterScene.
        /// </summary>
        Role_OnRelive,//角色复活
        Role_OnEnterScene = 10032,//角色进入场景
        Role_OnExitScene = 10033,//角色退出场景
        Role_OnStartMove = 10034,//开始移动
        Role_OnUpdateMove = 10035,//更新移动状态
        Role_OnStopMove = 10036,//停止移动
        Role_OnUseSkill = 10037,//使用技能
        Role_OnStartSkillAction = 10038,//开始技能动作
        Role_OnFinishSkillAction = 10039,//完成技能动作
        Role_OnSkillColliderHit = 10040,//技能碰撞体碰撞
        Role_BeSkillColliderHit = 10041,//被技能碰撞体碰撞

        /// <summary>
        /// Scene events run from 10042 to 10047; Scene_OnRoleDie at 10044 is a separate id from
        /// Role_OnDie at 10030.
        /// </summary>
        Scene_OnReady = 10042,//场景准备好
        Scene_OnDestroy = 10043,//场景将析构
        Scene_OnRoleDie = 10044,//角色死亡
        Scene_OnPlayerEnterScene = 10045,//玩家加入场景
        Scene_OnPlayerSceneReady = 10046,//玩家场景资源准备好
        Scene_OnPlayerExitScene = 10047,//玩家退出场景

        /// <summary>
        /// The last internal ids are 10048 and 10049.
        /// </summary>
        Ciyuan_OnResetState = 10048,
        Dazao_OnSelectElement = 10049,
    }

    #endregion

    #region 协议枚举

    //物品类型
    public enum eItemType
    {
        /// <summary>
        /// None is 0, the default for an unset item type; the others follow implicitly, from Exp at
        /// 1 to Panacea at 5.
        /// </summary>
        None = 0,
        Exp,
        Currency,
        Material,
        Equipment,
        Panacea,
    }

    //装备类型
    public enum eEquipment
    {
        /// <summary>
        /// Slots count from Weapon at 1 to Jewelry at 6.
        /// </summary>
        None = 0,
        Weapon,
        Armor,
        Guard,
        Shoe,
        Ring,
        Jewelry,
        /// <summary>
        /// Count is 7, as None takes 0; the six slots match the six Tab entries for Dazao,
        /// Qianghua and Zhuling in eReddot.
        /// </summary>
        Count,
    }

    //制作类型
    public enum eMakeType
    {
        None = 0,
        Forge,
        Alchemy,
        Puppet,
        /// <summary>
        /// Dazao, Liandan and Xianlu equal Forge 1, Alchemy 2 and Puppet 3, so both names of a pair
        /// compare equal and cannot both appear as case labels in one switch.
        /// </summary>
        Dazao = Forge,
        Liandan = Alchemy,
        Xianlu = Puppet,
    }

    //获得途径
    public enum eObtainWay
    {
        /// <summary>
        /// Routes count from Drop at 1 to Collect at 6.
        /// </summary>
        None = 0,
        Drop,
        Make,
        Task,
        Shop,
        Ranking,
        Collect,
    }
    #endregion


    /// <summary>
    /// Values are explicit and contiguous from 0 to 56, so each member of a group sits at a fixed
    /// offset from its first member, for example Lianqi_Tab1 at 24 plus 2 gives Lianqi_Tab3 at 26.
    /// </summary>
    public enum eReddot
    {
        None = 0,

        /// <summary>
        /// Main menu markers take 1 to 13, one per menu entry listed.
        /// </summary>
        MainMenu_Role = 1,
        MainMenu_Skill = 2,
        MainMenu_Xiuwei = 3,
        MainMenu_Lianqi = 4,
        MainMenu_Liandan = 5,
        MainMenu_Liankui = 6,
        MainMenu_Cave = 7,
        MainMenu_Mail = 8,
        MainMenu_Ranking = 9,
        MainMenu_Wanbaolou = 10,
        MainMenu_Cailingshi = 11,
        MainMenu_Lilian = 12,
        MainMenu_Shikongta = 13,

        Role_Xisui = 14,

        Lilian_Tab1 = 15,
        Lilian_Tab2 = 16,
        Lilian_Tab3 = 17,

        Yaoshou_Saodang = 18,
        Yaoshou_Tiaozhan = 19,

        Wanbaolou_Tab1 = 20,
        Wanbaolou_Tab2 = 21,
        Wanbaolou_Tab3 = 22,
        Wanbaolou_Tab4 = 23,

        Lianqi_Tab1 = 24,
        Lianqi_Tab2 = 25,
        Lianqi_Tab3 = 26,

        Liandan_Tab1 = 27,
        Liandan_Tab2 = 28,
        Liandan_Tab3 = 29,


        /// <summary>
        /// The three six-tab groups occupy 30 to 35, 36 to 41 and 42 to 47, so tab n of any of them
        /// is its Tab1 value plus n minus 1.
        /// </summary>
        Dazao_Tab1 = 30,
        Dazao_Tab2 = 31,
        Dazao_Tab3 = 32,
        Dazao_Tab4 = 33,
        Dazao_Tab5 = 34,
        Dazao_Tab6 = 35,

        Qianghua_Tab1 = 36,
        Qianghua_Tab2 = 37,
        Qianghua_Tab3 = 38,
        Qianghua_Tab4 = 39,
        Qianghua_Tab5 = 40,
        Qianghua_Tab6 = 41,

        Zhuling_Tab1 = 42,
        Zhuling_Tab2 = 43,
        Zhuling_Tab3 = 44,
        Zhuling_Tab4 = 45,
        Zhuling_Tab5 = 46,
        Zhuling_Tab6 = 47,

        /// <summary>
        /// Four ranking levels take 48 to 51, followed by five ranking-level tabs at 52 to 56.
        /// </summary>
        Ranking_Level1 = 48,
        Ranking_Level2 = 49,
        Ranking_Level3 = 50,
        Ranking_Level4 = 51,

        RankingLevel_Tab1 = 52,
        RankingLevel_Tab2 = 53,
        RankingLevel_Tab3 = 54,
        RankingLevel_Tab4 = 55,
        RankingLevel_Tab5 = 56,
    }
}
