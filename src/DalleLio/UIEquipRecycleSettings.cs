/*
 * Edits the bag module's equipment recycle settings through two groups of toggles backed by one
 * BitMask. On show, the toggles are set from the module's current mask. On close, a new mask is
 * built from the toggles and sent as an update request.
 */
using UnityEngine;
using UnityEngine.UI;
using ZenroNor;
using IxneNo.Core;

namespace DalleLio
{
    public class UIEquipRecycleSettings : UIWindow
    {
        private Toggle[] mRankToggles;
        private Toggle[] mQualityToggles;
        private BitMask mTempSettings;

        protected override void OnShow()
        {
            base.OnShow();
            BitMask settings = LocalPlayer.GetComponent<BagModule>().RecycleSettings;
            mRankToggles = GetVariable<RectTransform>("Rank").GetComponentsInChildren<Toggle>();
            mQualityToggles = GetVariable<RectTransform>("Quality").GetComponentsInChildren<Toggle>();
            // Each group maps its toggles, in child order, to consecutive mask values: quality
            // toggles start at 1 and rank toggles at 6, so the third rank toggle is value 8. These
            // offsets must match the ones passed to SaveSettings.
            UpdateSettings(mRankToggles, settings, 6);
            UpdateSettings(mQualityToggles, settings, 1);
        }

        protected void UpdateSettings(Toggle[] toggles, BitMask settings, int startIndex)
        {
            if (toggles != null)
            {
                int index = startIndex;
                foreach (var toggle in toggles)
                {
                    toggle.isOn = settings.ContainsValue(index);
                    index++;
                }
            }
        }

        protected void SaveSettings(Toggle[] toggles, BitMask settings, int startIndex)
        {
            if (toggles != null)
            {
                int index = startIndex;
                foreach (var toggle in toggles)
                {
                    if (toggle.isOn)
                    {
                        settings.AddValue(index);
                    }
                    else if (settings.ContainsValue(index))
                    {
                        settings.RemoveValue(index);
                    }
                    index++;
                }
            }
        }

        protected override void OnClick(UIEventHandler sender)
        {
            if (sender.ClickEvent == "CloseWindow")
            {
                if (mTempSettings == null)
                {
                    mTempSettings = new BitMask();
                }
                // The scratch mask is kept between closes and reset before it is filled, so values
                // from an earlier save cannot carry into this request.
                mTempSettings.Reset();
                SaveSettings(mRankToggles, mTempSettings, 6);
                SaveSettings(mQualityToggles, mTempSettings, 1);
                LocalPlayer.GetComponent<BagModule>().ReqUpdateRecycleSettings(mTempSettings);
                Close();
            }
        }
    }
}
