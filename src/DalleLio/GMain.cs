/*
 * Runs game startup in two stages. Start sets the debug level and initializes PBClass and GScene.
 * It then calls GApp.Init, whose callback starts the OnStart coroutine on Main.Instance once the
 * app info is set. OnStart steps through resources, sound and config tables. It then registers
 * windows, views and player modules, starts the background music and opens a first window. Update
 * forwards each frame's delta time to GContext.I, and Destroy disconnects the shared player.
 */
using IxneNo.Core;
using PelbeRa;
using UnityEngine;

namespace DalleLio
{
    /// <summary>
    /// 游戏主入口类
    /// </summary>
    public class GMain
    {
        /// <summary>
        /// 游戏入口
        /// </summary>
        public static void Start()
        {
            GDebug.Level = 4;

            PelbeRa.PBClass.Init();

            GScene.Init();

            // 注入 APP 信息
            GApp.Init(() => { Main.Instance.StartCoroutine(OnStart()); });
        }

        /// <summary>
        /// Runs only from GApp.Init's callback, so AppId, Channel, LoginServer and Sign are already
        /// set. Yielding each init step makes the coroutine wait on it before going on. So configs
        /// load after resources and sound, and no window is opened before every id has been
        /// registered.
        /// </summary>
        private static System.Collections.IEnumerator OnStart()
        {
            yield return GResource.Init();

            // 注入配置表
            yield return GSound.Init();
            // Must finish before any UI is built, because it fills DBManager and the Multilingual
            // text used by windows.
            yield return InitConfigs();

            // UI基础注入
            InitWindows();

            // 注入子界面
            InitViews();

            // 注入子系统
            InitModules();

            // 播放背景
            GSound.PlayMusic("101", "Audio/Music/101");

            // Only whether the key exists matters; its stored value is never read here. On a first
            // launch without the key, the privacy window opens instead of login.
            if (PlayerPrefs.HasKey("PrivacyAgreement") == false)
            {
                Gui.OpenWindow(eUIWindow.PrivacyAgreement);
            }
            else
            {
                Gui.OpenWindow(eUIWindow.Login);
            }
        }

        /// <summary>
        /// Creates two text assets through GResource and starts both loads together. It then polls
        /// until both are ready, initializes DBManager from their text and registers the language
        /// strings.
        /// </summary>
        private static System.Collections.IEnumerator InitConfigs()
        {
            var unityDB = GResource.CreateTextAsset("UnityDB", "Database/UnityDB");
            var tableDB = GResource.CreateTextAsset("TableDB", "Database/TableDB");
            unityDB.Load();
            tableDB.Load();

            // Both statuses are checked once per end of frame. The loop exits only when both equal
            // Loaded, so it waits for the slower of the two loads.
            while (unityDB.Status != eResourceStatus.Loaded || tableDB.Status != eResourceStatus.Loaded)
            {
                yield return new WaitForEndOfFrame();
            }

            var unityData = unityDB.Reference as TextAsset;
            var tableData = tableDB.Reference as TextAsset;
            // Unity data comes first and table data second; DBManager.Init takes them in that
            // order.
            Singleton<ZenroNor.DBManager>.Instance.Init(unityData.text, tableData.text);

            // The Languages table is only read after Init above has parsed the table text.
            var languages = Singleton<ZenroNor.DBManager>.Instance.Tables.Languages;
            foreach (var language in languages)
            {
                // Only the Chs column is passed, so each Id maps to its Chs string.
                Multilingual.SetText(language.Id, language.Chs);
            }
        }

        /// <summary>
        /// Gui.Init is called before any registration. Each RegWindow ties an eUIWindow id to a
        /// window type, a name and a resource path, optionally with a layer and a flag. Ids with no
        /// layer argument use RegWindow's default.
        /// </summary>
        private static void InitWindows()
        {
            Gui.Init();

            // Full-screen windows here and below mostly use the Main, Bottom or MainTab layer with
            // the trailing true. BossHealthBar and CollectLS take a layer without the flag.
            Gui.RegWindow<UILogin>(eUIWindow.Login, "UILogin", "UI/Login/UILogin", eUILayer.Main, true);
            Gui.RegWindow<UIAccount>(eUIWindow.Account, "UIAccount", "UI/Login/UIAccount");
            Gui.RegWindow<UIAnnouncement>(eUIWindow.Announcement, "UIAnnouncement", "UI/Login/UIAnnouncement");
            Gui.RegWindow<UICreateRole>(eUIWindow.CreateRole, "UICreateRole", "UI/Login/UICreateRole", eUILayer.Main,
                true);
            Gui.RegWindow<UIGameServerList>(eUIWindow.GameServerList, "UIGameServerList", "UI/Login/UIGameServerList");
            Gui.RegWindow<UIHome>(eUIWindow.Home, "UIHome", "UI/Home/UIHome", eUILayer.Bottom, true);
            Gui.RegWindow<UIMainMenu>(eUIWindow.MainMenu, "UIMainMenu", "UI/Common/UIMainMenu", eUILayer.Main, true);
            Gui.RegWindow<UILilian>(eUIWindow.Lilian, "UILilian", "UI/Lilian/UILilian", eUILayer.Main, true);
            Gui.RegWindow<UIRanking>(eUIWindow.Ranking, "UIRanking", "UI/Ranking/UIRanking", eUILayer.Main, true);
            Gui.RegWindow<UICollectLS>(eUIWindow.CollectLS, "UICollectLS", "UI/Home/UICollectLS", eUILayer.Popup2);

            // These four share the MainTab layer.
            Gui.RegWindow<UICave>(eUIWindow.Cave, "UICave", "UI/Cave/UICave", eUILayer.MainTab, true);
            Gui.RegWindow<UIWanbaolou>(eUIWindow.Wanbaolou, "UIWanbaolou", "UI/Wanbaolou/UIWanbaolou", eUILayer.MainTab,
                true);
            Gui.RegWindow<UIMail>(eUIWindow.Mail, "UIMail", "UI/Mail/UIMail", eUILayer.MainTab, true);
            Gui.RegWindow<UITower>(eUIWindow.Tower, "UITower", "UI/Tower/UITower", eUILayer.MainTab, true);

            // The combat screens share the Bottom layer with the true flag.
            Gui.RegWindow<UITowerCombat>(eUIWindow.TowerCombat, "UITowerCombat", "UI/Tower/UITowerCombat",
                eUILayer.Bottom, true);
            Gui.RegWindow<UIYaoShouSenLinCombat>(eUIWindow.YaoShouSenLinCombat, "UIYaoShouSenLinCombat",
                "UI/Lilian/UIYaoShouSenLinCombat", eUILayer.Bottom, true);
            Gui.RegWindow<UIHuanjingCombat>(eUIWindow.HuanjingCombat, "UIHuanjingCombat",
                "UI/Lilian/UIHuanjingCombat", eUILayer.Bottom, true);
            Gui.RegWindow<UICiyuanCombat>(eUIWindow.CiyuanCombat, "UICiyuanCombat", "UI/Lilian/UICiyuanCombat",
                eUILayer.Bottom, true);

            Gui.RegWindow<UIBossHealthBar>(eUIWindow.BossHealthBar, "UIBossHealthBar", "UI/Common/UIBossHealthBar",
                eUILayer.Bottom);

            // Popup1 holds detail and info dialogs.
            Gui.RegWindow<UIMailInfo>(eUIWindow.MailInfo, "UIMailInfo", "UI/Mail/UIMailInfo", eUILayer.Popup1);
            Gui.RegWindow<UIBuyShopItem>(eUIWindow.BuyShopItem, "UIBuyShopItem", "UI/Wanbaolou/UIBuyShopItem",
                eUILayer.Popup1);
            Gui.RegWindow<UIRewardShow>(eUIWindow.RewardShow, "UIRewardShow", "UI/Common/UIRewardShow", eUILayer.Popup1);
            Gui.RegWindow<UIYaoShouShenLinResult>(eUIWindow.YaoShouShenLinResult, "UIYaoShouShenLinResult",
                "UI/Lilian/UIYaoShouShenLinResult", eUILayer.Popup1);
            Gui.RegWindow<UIRoleAttributes>(eUIWindow.RoleAttributes, "UIRoleAttributes", "UI/Role/UIRoleAttributes",
                eUILayer.Popup1);
            Gui.RegWindow<UIEquipComparison>(eUIWindow.EquipComparison, "UIEquipComparison",
                "UI/Role/UIEquipComparison", eUILayer.Popup1);
            Gui.RegWindow<UIEquipInfo>(eUIWindow.EquipInfo, "UIEquipInfo", "UI/Common/UIEquipInfo", eUILayer.Popup1);
            Gui.RegWindow<UISelectZhulingType>(eUIWindow.SelectZhulingType, "UISelectZhulingType",
                "UI/Make/UISelectZhulingType", eUILayer.Popup1);
            Gui.RegWindow<UIEquipRecycleSettings>(eUIWindow.EquipRecycleSettings, "UIEquipRecycleSettings",
                "UI/Role/UIEquipRecycleSettings", eUILayer.Popup1);

            // Five ids share the UIAlert type, name and path. One prefab therefore serves several
            // alerts that differ only by the id they are opened with.
            Gui.RegWindow<UIAlert>(eUIWindow.Alert, "UIAlert", "UI/Common/UIAlert", eUILayer.Popup2);
            Gui.RegWindow<UIAlert>(eUIWindow.AlertExpFull, "UIAlert", "UI/Common/UIAlert", eUILayer.Popup2);
            Gui.RegWindow<UIAlert>(eUIWindow.AlertQuitGame, "UIAlert", "UI/Common/UIAlert", eUILayer.Popup2);
            Gui.RegWindow<UIAlert>(eUIWindow.AlertRetryLoginSdk, "UIAlert", "UI/Common/UIAlert", eUILayer.Popup2);
            Gui.RegWindow<UIAlert>(eUIWindow.AlertCollectLS, "UIAlert", "UI/Common/UIAlert", eUILayer.Popup2);

            Gui.RegWindow<UIAlertCostItem>(eUIWindow.AlertCostItem, "UIAlertCostItem", "UI/Common/UIAlertCostItem",
                eUILayer.Popup2);
            // Loading sits on Popup3, the same layer as the GM panel, video and privacy windows.
            Gui.RegWindow<UILoading>(eUIWindow.Loading, "UILoading", "UI/Common/UILoading", eUILayer.Popup3);
            Gui.RegWindow<UIAlertRelive>(eUIWindow.AlertRelive, "UIAlertRelive", "UI/Common/UIAlertRelive",
                eUILayer.Popup2);
            Gui.RegWindow<UIAlertDie>(eUIWindow.AlertDie, "UIAlertDie", "UI/Common/UIAlertDie", eUILayer.Popup2);
            Gui.RegWindow<UIAlertUseItem>(eUIWindow.AlertUseItem, "UIAlertUseItem", "UI/Common/UIAlertUseItem",
                eUILayer.Popup2);
            Gui.RegWindow<UICommonItemTips>(eUIWindow.CommonItemTips, "UICommonItemTips", "UI/Common/UICommonItemTips",
                eUILayer.Popup2);
            Gui.RegWindow<UIHuangJingDifficulty>(eUIWindow.HuanjingDifficulty, "UIHuanjingDifficulty",
                "UI/Lilian/UIHuanjingDifficulty", eUILayer.Popup2);

            Gui.RegWindow<UIGMPanel>(eUIWindow.GMPanel, "UIGMPanel", "UI/Common/UIGMPanel", eUILayer.Popup3);
            // This is the only registration that passes false explicitly.
            Gui.RegWindow<UIWatchVideo>(eUIWindow.WatchVideo, "UIWatchVideo", "UI/Common/UIWatchVideo", eUILayer.Popup3,
                false);

            // Registered here so OnStart can open it by id on a first launch.
            Gui.RegWindow<UIPrivacyAgreement>(eUIWindow.PrivacyAgreement, "UIPrivacyAgreement",
                "UI/Common/UIPrivacyAgreement", eUILayer.Popup3);
        }

        /// <summary>
        /// Views are registered by type and name only, with no id, path or layer, and every name
        /// equals its class name.
        /// </summary>
        private static void InitViews()
        {
            Gui.RegView<UIRole>("UIRole");
            Gui.RegView<UISkill>("UISkill");
            Gui.RegView<UIStateLevel>("UIStateLevel");
            Gui.RegView<UIForge>("UIForge");
            Gui.RegView<UIAlchemy>("UIAlchemy");
            Gui.RegView<UIPuppet>("UIPuppet");
            Gui.RegView<UIGongfa>("UIGongfa");
            Gui.RegView<UIZhanji>("UIZhanji");
            Gui.RegView<UIYaoShowSenLin>("UIYaoShowSenLin");
            Gui.RegView<UIHuanJing>("UIHuanJing");
            Gui.RegView<UICiyuan>("UICiyuan");
            Gui.RegView<UIDazao>("UIDazao");
            Gui.RegView<UIQianghua>("UIQianghua");
            Gui.RegView<UIZhuling>("UIZhuling");

            // The tab views follow the same pattern.
            Gui.RegView<UITaskTabView>("UITaskTabView");
            Gui.RegView<UIShopTabView>("UIShopTabView");
            Gui.RegView<UIForgeTabView>("UIForgeTabView");
            Gui.RegView<UIAlchemyTabView>("UIAlchemyTabView");
            Gui.RegView<UIBagTabView>("UIBagTabView");
            Gui.RegView<UIGameServerTabView>("UIGameServerTabView");
        }

        /// <summary>
        /// Adds each feature module as a component of the shared GApp.Player context. OnStart calls
        /// this after configs load and windows are registered.
        /// </summary>
        private static void InitModules()
        {
            GApp.Player.AddComponent<LoginModule>();
            GApp.Player.AddComponent<SceneModule>();
            GApp.Player.AddComponent<RoleModule>();
            GApp.Player.AddComponent<BagModule>();
            GApp.Player.AddComponent<CaveModule>();
            GApp.Player.AddComponent<MailModule>();
            GApp.Player.AddComponent<MakeModule>();
            GApp.Player.AddComponent<TowerModule>();
            GApp.Player.AddComponent<TaskModule>();
            GApp.Player.AddComponent<ShopModule>();
            GApp.Player.AddComponent<RankingModule>();
            GApp.Player.AddComponent<CollectLSModule>();
            GApp.Player.AddComponent<YaoShouSenLinModule>();
            GApp.Player.AddComponent<HuanjingModule>();
            GApp.Player.AddComponent<CiyuanModule>();
        }

        /// <summary>
        /// 游戏轮询
        /// </summary>
        public static void Update()
        {
            // Time.deltaTime is passed on so GContext.I ticks once per frame.
            GContext.I.Update(Time.deltaTime);
        }

        public static void LateUpdate()
        {
        }

        public static void FixedUpdate()
        {
        }

        /// <summary>
        /// 游戏退出
        /// </summary>
        public static void Destroy()
        {
            // 断连接
            GApp.Player.Disconnect();
        }
    }
}
