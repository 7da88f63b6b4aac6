/*
 * One forge tab page: it lists the forge drawings whose Cfg.Page equals the page number in the tab
 * button's ExtraData and shows the forge level and exp in lbLevel. It reads MakeModule.Forges on
 * each show and reacts to the S2CUpdateMakeLevel event that MakeModule raises after a level
 * change.
 */
using IxneNo.Core;
using PelbeRa;
using UnityEngine;
using UnityEngine.UI;

namespace DalleLio {
    public class UIForgeTabView : UITabView {
        private UIScrollView mScrollView;
        private ScrollDataSource mDataSource;

        protected override void AddPlayerEventHandlers() {
            AddPlayerEventHandler(eEvent.S2CUpdateMakeLevel, S2CUpdateMakeLevel);
        }

        protected override void OnShow() {
            base.OnShow();
            if (mDataSource == null) {
                mDataSource = new ScrollDataSource();
                mDataSource.InitScrollItem(typeof(UIMakeItem), "MakeItem", "UI/Make/MakeItem");
            }

            var itemData = LocalPlayer.GetComponent<MakeModule>().Forges;
            if (TabButton != null) {
                var page = int.Parse(TabButton.ExtraData);
                // ExtraData must hold the page as integer text, or int.Parse throws. The null-Cfg
                // check skips the key-0 level record, which UpdateLevel shows instead.
                foreach (var pair in itemData) {
                    if (pair.Value.Cfg != null && pair.Value.Cfg.Page == page) {
                        mDataSource.AddOrUpdateItem(pair.Key.ToString(), pair.Value, false);
                    }
                }
            }

            mScrollView = GetVariable<UIScrollView>("ScrollView");
            mScrollView.UpdateDataSource(mDataSource);
            // Key 0 is the category level record that MakeModule creates in OnCreate.
            UpdateLevel(itemData[0]);
        }

        protected void S2CUpdateMakeLevel(object args) {
            var response = args as DrawingItem;
            if (response != null) {
                // A null Cfg means the category level changed. Otherwise the row is refreshed only
                // when the drawing belongs to this tab's page.
                if (response.Cfg == null) {
                    UpdateLevel(response);
                } else if (TabButton != null && response.Cfg.Page == int.Parse(TabButton.ExtraData)) {
                    mDataSource.AddOrUpdateItem(response.Id.ToString(), response, true);
                }
            }
        }

        protected void UpdateLevel(DrawingItem levelData) {
            var lbLevel = GetVariable<Text>("lbLevel");
            if (lbLevel) {
                // Shows the level, then the current exp over the CalcLianqiExp value for that
                // level.
                lbLevel.text = $"等级:{levelData.Level}({levelData.Exp}/{NumericalFormula.CalcLianqiExp(levelData.Level)})";
            }
        }

        protected override void OnHide() {
            if (mScrollView) {
                mScrollView.RemoveDataSource();
                mScrollView = null;
            }

            base.OnHide();
        }
    }
}
