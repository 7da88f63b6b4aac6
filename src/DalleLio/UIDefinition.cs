/*
 * Enumerates UI layers, window identifiers and atlases, all starting at 0 with implicit values
 * that follow declaration order.
 */
namespace DalleLio
{
    public enum eUILayer
    {
        Bottom = 0,
        MainTab,
        Main,
        Popup1,
        Popup2,
        Popup3,
        Notice,
        /// <summary>
        /// Bottom through Notice take 0 to 6, so Count is 7, the number of layers before it.
        /// </summary>
        Count,
    }

    public enum eUIWindow
    {
        None = 0,
        /// <summary>
        /// Values count up from GMPanel at 1 to Announcement at 43, so inserting a window mid-list
        /// renumbers every later one.
        /// </summary>
        GMPanel,
        MainMenu,
        Alert,
        Login,
        Account,
        CreateRole,
        GameServerList,
        Home,
        Cave,
        Mail,
        RoleAttributes,
        EquipComparison,
        Tower,
        TowerCombat,
        AlertUseItem,
        EquipRecycleSettings,
        Lilian,
        HuanjingDifficulty,
        YaoShouSenLinCombat,
        HuanjingCombat,
        CiyuanCombat,
        BossHealthBar,
        RewardShow,
        AlertRelive,
        AlertDie,
        CommonItemTips,
        Loading,
        EquipInfo,
        SelectZhulingType,
        Wanbaolou,
        BuyShopItem,
        Ranking,
        CollectLS,
        WatchVideo,
        MailInfo,
        AlertCostItem,
        AlertCollectLS,
        YaoShouShenLinResult,
        PrivacyAgreement,
        AlertExpFull,
        AlertQuitGame,
        AlertRetryLoginSdk,
        Announcement,
    }

    public enum eAtlas
    {
        /// <summary>
        /// None is 0, the default for an unset atlas, and Items is 1.
        /// </summary>
        None,
        Items,
    }
}
