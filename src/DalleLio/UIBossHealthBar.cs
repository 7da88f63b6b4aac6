/*
 * Draws a boss health bar as five stacked layers for the RoleContext passed as window data. OnShow
 * places the bar at the role's current Hp, then sets element icons and a title chosen by the scene
 * type. Each frame Hp becomes a layer index plus fill amount, and the front image drains toward
 * it; an emptied layer makes ChangeSkins step both images on. After the last layer the window
 * closes itself.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using IxneNo.Core;
using ZenroNor;

namespace DalleLio
{
    public class UIBossHealthBar : UIWindow
    {
        public RoleContext Role { get; private set; }

        /// <summary>
        /// Set once the last layer has drained; OnUpdate then only counts mFadeoutTime and closes
        /// past 1.
        /// </summary>
        bool mFadeout;
        float mFadeoutTime;

        /// <summary>
        /// Hp 0.7 with five layers gives 5 × 0.3 = 1.5, so target layer 1 at fill 0.5.
        /// </summary>
        int mHpCount;
        int mIndex;
        int mTargetIndex;
        float mTargetAmount;
        float mCurHp;

        Text mHpText;
        UISpriteSwapper mHpSkin1;
        UISpriteSwapper mHpSkin2;

        protected override void OnShow()
        {
            mHpSkin1 = GetVariable<Image>("Hp_1").GetComponent<UISpriteSwapper>();
            mHpSkin2 = GetVariable<Image>("Hp_2").GetComponent<UISpriteSwapper>();
            mHpText = GetVariable<Text>("lbHp");
            mHpCount = 5;
            mFadeout = false;

            Role = Data as RoleContext;
            if (Role != null) {
                InitHealth(Role.Hp);
                RectTransform elementsRoot = GetVariable<RectTransform>("Elements");
                if (elementsRoot != null && Role != null) {
                    for (int i = 0; i < elementsRoot.childCount; i++) {
                        // Child i is shown when SoulRoots holds i + 1, so child 0 stands for 1.
                        elementsRoot.GetChild(i).gameObject.SetActive(Role.SoulRoots.ContainsValue(i + 1));
                    }
                }
                SceneContext sceneContext = LocalPlayer.GetComponent<SceneModule>(true).CurScene;
                if (sceneContext != null) {
                    Text lbName = GetVariable<Text>("lbName");
                    if (sceneContext.Data is YaoShouSenLinScene) {
                        RoleModule player = LocalPlayer.AddComponent<RoleModule>();
                        lbName.text = string.Format(Multilingual.GetText(17001), TextHelper.GetStateLevelName(player.StateLevel));
                    } else if (sceneContext.Data is HuanJingScene) {
                        CyvoTra.Huanjing cfg = (sceneContext.Data as HuanJingScene).Cfg;
                        if (cfg != null) {
                            // Config id 2007 yields text 11007.
                            lbName.text = string.Format(Multilingual.GetText(17002), Multilingual.GetText(11000 + cfg.Id % 1000));
                        }
                    } else if (sceneContext.Data is CiyuanScene) {
                        CyvoTra.Ciyuan cfg = (sceneContext.Data as CiyuanScene).Cfg;
                        if (cfg != null) {
                            // Config id 1003 is shown as 3.
                            lbName.text = string.Format(Multilingual.GetText(17003), cfg.Id - 1000);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Front image takes this layer's skin and the back image the next one's, both wrapped by
        /// skin count; on the last layer the back is emptied.
        /// </summary>
        protected void ChangeSkins( int index )
        {
            int next = index + 1;
            mIndex = index;
            mHpSkin2.SetSkin(index % mHpSkin2.States.Count);
            mHpSkin1.SetSkin(next % mHpSkin1.States.Count);
            if (next == mHpCount) {
                mHpSkin1.Target.fillAmount = 0f;
            }
        }

        protected void InitHealth( float hp )
        {
            float index = mHpCount * (1 - hp);
            mCurHp = hp;
            mIndex = (int)index;
            mTargetIndex = (int)index;
            mTargetAmount = 1 - (index - mTargetIndex);

            mHpSkin1.Target.fillAmount = 1f;
            mHpSkin2.Target.fillAmount = mTargetAmount;
            ChangeSkins(mIndex);
        }

        protected override void OnUpdate(float deltaTime)
        {
            if (mFadeout) {
                mFadeoutTime += deltaTime;
                if (mFadeoutTime > 1) {
                    Close();
                }
                return ;
            }

            if (Role != null) {
                mCurHp = Role.Hp;
                if (mHpText) {
                    mHpText.text = ((long)Role.Health).ToString() + "/" + ((long)Role.MaxHealth).ToString();
                }
                // At zero Hp the role is dropped so later frames stop reading it; mCurHp stays 0
                // and the bar drains to the end.
                if (mCurHp == 0) {
                    Role = null;
                }
            }

            float index = mHpCount * (1 - mCurHp);
            mTargetIndex = (int)index;
            mTargetAmount = 1 - (index - mTargetIndex);

            // Behind target: drain at 2 per unit of deltaTime, then step a layer and refill. Hp 0
            // gives target 5, so passing layer 4 starts the fade-out.
            if (mIndex < mTargetIndex) {
                mHpSkin2.Target.fillAmount = Mathf.MoveTowards(mHpSkin2.Target.fillAmount, 0, deltaTime * 2);
                if (mHpSkin2.Target.fillAmount < 0.00001f) {
                    int newIndex = mIndex + 1;
                    if (newIndex == mHpCount) {
                        mFadeout = true;
                        mFadeoutTime = 0;
                    } else {
                        ChangeSkins(newIndex);
                        mHpSkin2.Target.fillAmount = 1f;
                    }
                }
            } else {
                // On the target layer the fill eases toward mTargetAmount at half that rate.
                mHpSkin2.Target.fillAmount = Mathf.MoveTowards(mHpSkin2.Target.fillAmount, mTargetAmount, deltaTime);
            }
        }
    }
}
