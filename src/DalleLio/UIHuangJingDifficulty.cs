/*
 * Lets the player pick a Huanjing state and difficulty. UIHuangJingDifficulty fills its list with
 * 24 rows whose data are the ints 1 to 24, and each HuanJingItem treats its int as a state id. A
 * row shows its state name and either three difficulty buttons or a locked tip; a button click
 * closes the window and sends the choice to HuanjingModule.
 */
using UnityEngine;
using UnityEngine.UI;
using IxneNo.Core;
using PelbeRa;
using ZenroNor;

namespace DalleLio
{
    public class HuanJingItem : UIBase
    {
        protected override void OnClick(UIEventHandler sender)
        {
            if (Data == null) return ;

            // Click1, Click2 and Click3 map to difficulty 0, 1 and 2, matching the DifficultyText
            // indices in UIHuanJing.
            if (sender.ClickEvent == "Click1") {
                Gui.CloseWindow(eUIWindow.HuanjingDifficulty);
                LocalPlayer.GetComponent<HuanjingModule>(true).ReqSelectDifficulty((int)Data, 0);
            } else if (sender.ClickEvent == "Click2") {
                Gui.CloseWindow(eUIWindow.HuanjingDifficulty);
                LocalPlayer.GetComponent<HuanjingModule>(true).ReqSelectDifficulty((int)Data, 1);
            } else if (sender.ClickEvent == "Click3") {
                Gui.CloseWindow(eUIWindow.HuanjingDifficulty);
                LocalPlayer.GetComponent<HuanjingModule>(true).ReqSelectDifficulty((int)Data, 2);
            }
        }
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
            UpdateView();
        }

        private void UpdateView()
        {
            if (Data == null || View == null) return ;

            CyvoTra.State state = LocalPlayer.GetComponent<RoleModule>(true).StateLevel;
            int id = (int)Data;

            Text lbTips = GetVariable<Text>("lbTips");
            RectTransform buttons = GetVariable<RectTransform>("Buttons");
            Text lbState = GetVariable<Text>("lbState");
            if (lbState) {
                lbState.text = Multilingual.GetText(11000 + id);
            }

            // Unlocked once the player's state Level1 reaches this row's id. Each extra tip shows
            // when entry 0 or 1 of HuanjingModule.States lacks this id, so that array needs two
            // entries.
            if (state.Level1 >= id) {
                BitMask[] states = LocalPlayer.GetComponent<HuanjingModule>(true).States;
                Text lbTips_1 = GetVariable<Text>("lbTips_1");
                Text lbTips_2 = GetVariable<Text>("lbTips_2");

                if (buttons) {
                    buttons.gameObject.SetActive(true);
                }
                if (lbTips) {
                    lbTips.gameObject.SetActive(false);
                }
                if (lbTips_1) {
                    lbTips_1.gameObject.SetActive(!states[0].ContainsValue(id));
                }
                if (lbTips_2) {
                    lbTips_2.gameObject.SetActive(!states[1].ContainsValue(id));
                }
            } else {
                // Locked rows hide the buttons and show the state's name with a fixed suffix.
                if (lbTips) {
                    lbTips.gameObject.SetActive(true);
                    lbTips.text = Multilingual.GetText(11000 + id) + "境界开放";
                }
                if (buttons) {
                    buttons.gameObject.SetActive(false);
                }
            }
        }
    }

    public class UIHuangJingDifficulty : UIWindow
    {
        private UIScrollView mScrollView;
        private ScrollDataSource mDataSource;

        public UIHuangJingDifficulty()
        {
            mDataSource = new ScrollDataSource();
            mDataSource.InitScrollItem(typeof(HuanJingItem), "HuanjingItem", "UI/Lilian/HuanjingItem");
        }

        protected override void OnShow()
        {
            mScrollView = GetVariable<UIScrollView>("ScrollView");
            mScrollView.UpdateDataSource(mDataSource);

            // Gives ids 1 through 24, keyed by their text.
            for (int i = 1; i < 25; i++) {
                mDataSource.AddOrUpdateItem(i.ToString(), i);
            }
        }

        protected override void OnHide()
        {
            mScrollView.RemoveDataSource();
            base.OnHide();
        }

        protected override void OnClick(UIEventHandler sender)
        {
            if (sender.ClickEvent == "CloseWindow") {
                Close();
            }
        }
    }
}
