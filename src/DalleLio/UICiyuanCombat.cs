/*
 * Lists the hero players in the current Ciyuan scene and the time left before it closes.
 * UICiyuanCombat finds the CiyuanItem for the scene's table id, fills a scroll list with one
 * UIPlayerItem per hero role keyed by Gid, and keeps it current through role enter and exit
 * events. UIPlayerItem renders one role with head and bar skins, name and a health fill refreshed
 * each frame; clicking it asks CiyuanModule to attack that role. A toggle button folds the list
 * away.
 */
using UnityEngine;
using UnityEngine.UI;
using PelbeRa; using Vector3 = UnityEngine.Vector3;
using IxneNo.Core;
using ZenroNor;

namespace DalleLio
{
    public class UIPlayerItem : UIBase
    {
        private Image mHealth;
        private UISpriteSwapper mHealthSkins;

        protected override void OnRefreshData()
        {
            UpdateView();
        }
        protected override void OnUpdateData(object newData, object oldData)
        {
            UpdateView();
        }
        protected override void OnShow()
        {
            mHealth = GetVariable<Image>("Health");
            if (mHealth) {
                mHealthSkins = mHealth.GetComponent<UISpriteSwapper>();
            }
            UpdateView();
        }

        protected override void OnClick(UIEventHandler sender)
        {
            if (sender.ClickEvent == "Click") {
                RoleContext role = Data as RoleContext;
                // Only valid, living roles can be attacked; the request carries the role's Gid.
                if (role != null && role.ValidAndAlive) {
                    LocalPlayer.GetComponent<CiyuanModule>(true).ReqAttackPlayer(role.Gid);
                }
            }
        }

        protected void UpdateView()
        {
            RoleContext role = Data as RoleContext;
            if (role != null && View != null) {
                // Skin 0 for Sex 1, skin 1 for any other value.
                GetVariable<UISpriteSwapper>("Head").SetSkin(role.Sex == 1 ? 0 : 1);
                GetVariable<Text>("lbName").text = role.PlayerName;
                if (mHealthSkins) {
                    // The local player's own bar, matched by player name, uses skin 0; everyone
                    // else gets skin 1.
                    mHealthSkins.SetSkin(LocalPlayer.Name == role.PlayerName ? 0 : 1);
                }
            }
        }

        protected override void OnUpdate(float deltaTime)
        {
            RoleContext role = Data as RoleContext;
            if (mHealth != null && role != null) {
                mHealth.fillAmount = role.Hp;
            }
        }
    }

    public class UICiyuanCombat : UIWindow
    {
        private Text mTimerText;
        private CiyuanItem mCiyuan;
        private UIScrollView mScrollView;
        private ScrollDataSource mDataSource;

        public UICiyuanCombat()
        {
            mDataSource = new ScrollDataSource();
            mDataSource.InitScrollItem(typeof(UIPlayerItem), "PlayerItem", "UI/Lilian/PlayerItem");
        }

        protected override void OnCreate()
        {
            Node.AddComponent<UIWindowTop>();
        }

        protected override void AddPlayerEventHandlers()
        {
            AddPlayerEventHandler(eEvent.S2CRoleEnterScene, S2CRoleEnterScene);
            AddPlayerEventHandler(eEvent.S2CRoleExitScene, S2CRoleExitScene);
        }

        protected override void OnShow()
        {
            base.OnShow();
            SceneContext scene = LocalPlayer.AddComponent<SceneModule>().CurScene;
            CiyuanModule ciyuan = LocalPlayer.AddComponent<CiyuanModule>();
            // The countdown's close time comes from the CiyuanItem whose id matches the scene's
            // table id.
            mCiyuan = ciyuan.GetCiyuanItem(scene.Data.TableId);
            mTimerText = GetVariable<Text>("lbRemainTime");
            mScrollView = GetVariable<UIScrollView>("ScrollView");
            mScrollView.UpdateDataSource(mDataSource);
            ToggleScrollViewBg(mScrollView.gameObject.activeSelf);
            InitScrollView(scene.GetRoles());
        }

        /// <summary>
        /// Takes only non-null, valid hero roles and remembers the local player's. Sorting needs
        /// more than one role in the scene and the local role found.
        /// </summary>
        protected void InitScrollView(FastArray<RoleContext> roles)
        {
            int count = roles.Count;
            if (count > 0) {
                RoleContext myRole = null;
                for (int i = 0; i < count; i++) {
                    RoleContext role = roles[i];
                    if (role != null && role.Valid && role.IsHero) {
                        if (role.Gid == LocalPlayer.RoleId) {
                            myRole = role;
                        }
                        mDataSource.AddOrUpdateItem(role.Gid, role);
                    }
                }
                if (count > 1) {
                    SortPlayers(myRole);
                }
            }
        }

        protected void SortPlayers(RoleContext myRole)
        {
            if (myRole != null) {
                mDataSource.RemoveSortFuncAfterSorted = true;
                // Order: null items and items without data last, the local player's role first,
                // then higher Health before lower. Ties return 1, never 0.
                mDataSource.SortFunc = (ScrollItem a, ScrollItem b) => {
                    if (a == null) return 1;
                    if (b == null) return -1;
                    if (a.Data == null) return 1;
                    if (b.Data == null) return -1;
                    if (a.Data == myRole) return -1;
                    if (b.Data == myRole) return 1;
                    return (a.Data as RoleContext).Health > (b.Data as RoleContext).Health ? -1 : 1;
                };
                mDataSource.TriggerUpdate();
            }
        }

        protected override void OnHide()
        {
            if (mScrollView) {
                mScrollView.RemoveDataSource();
                mScrollView = null;
            }
        }

        protected void ToggleScrollViewBg(bool active)
        {
            RectTransform bg = GetVariable<RectTransform>("ScrollViewBg");
            if (bg) {
                bg.gameObject.SetActive(active);
            }
        }

        protected override void OnClick(UIEventHandler sender)
        {
            if (sender.ClickEvent == "ToggleScrollView") {
                bool show = !mScrollView.gameObject.activeSelf;
                mScrollView.gameObject.SetActive(show);
                RectTransform button = sender.transform as RectTransform;
                Vector2 pos = button.anchoredPosition;
                // Shown: button at y -30 and turned 180 degrees; hidden: y -380, unturned. The
                // background follows the list.
                pos.y = show ? -30 : -380;
                button.localEulerAngles = new Vector3(0f, 0f, show ? 180 : 0);
                button.anchoredPosition = pos;
                ToggleScrollViewBg(show);
            }
        }

        protected void S2CRoleEnterScene(object args)
        {
            RoleContext role = args as RoleContext;
            if (role.IsHero) {
                mDataSource.AddOrUpdateItem(role.Gid, role, true);
                // Only the local player's own arrival triggers a re-sort; other heroes are added
                // without one.
                if (role.Gid == LocalPlayer.RoleId && mDataSource.ItemCount > 1) {
                    SortPlayers(role);
                }
            }
        }

        protected void S2CRoleExitScene(object args)
        {
            RoleContext role = args as RoleContext;
            // Non-hero roles were never added, so only heroes are removed.
            if (role.IsHero) {
                mDataSource.RemoveItem(role.Gid);
            }
        }

        protected override void OnUpdate(float deltaTime)
        {
            if (mTimerText && mCiyuan != null) {
                // Integer division: a difference of 90,500 becomes 90.
                mTimerText.text = TimeHelper.GetTimeText((mCiyuan.CloseTime - TimeHelper.Now) / 1000L);
            }
        }
    }
}
