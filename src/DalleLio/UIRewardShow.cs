/*
 * Reward dialog driven by a RewardData object held in Data. UpdateView copies its texts into
 * labels, lays out the buttons by OnlyShow and fills a scroll view of item cells. It runs on show
 * and whenever Data is replaced or refreshed. Button clicks call the handlers stored in the
 * RewardData.
 */
using IxneNo.Core;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DalleLio
{
    public class RewardData
    {
        /// <summary>
        /// When true, the dialog hides the first button and the cost, and centres the second
        /// button.
        /// </summary>
        public bool OnlyShow = false;
        public int Cost;
        public string Title;
        public string Content;
        public string Btn1Label;
        public string Btn2Label;
        public Action Btn1Handler;
        public Action Btn2Handler;
        public List<BaseItem> Rewards;
    }

    public class UIRewardShow : UIWindow
    {
        private UIScrollView mScrollView;
        private ScrollDataSource mDataSource;

        /// <summary>
        /// The data source lives across show and hide; OnShow binds it to the Rewards scroll view
        /// and OnHide detaches it.
        /// </summary>
        public UIRewardShow()
        {
            mDataSource = new ScrollDataSource();
            mDataSource.InitScrollItem(typeof(UIBaseItem), "Item128", "UI/Common/Item128");
        }

        protected override void OnUpdateData(object newData, object oldData)
        {
            UpdateView();
        }

        protected override void OnRefreshData()
        {
            UpdateView();
        }

        protected override void OnShow()
        {
            mScrollView = GetVariable<UIScrollView>("Rewards");
            mScrollView.UpdateDataSource(mDataSource);

            UpdateView();
        }

        protected override void OnHide()
        {
            if(mScrollView)
            {
                mScrollView.RemoveDataSource();
                mScrollView = null;
            }
        }

        protected void UpdateView()
        {
            RewardData rewardData = Data as RewardData;
            if (View != null && rewardData != null)
            {
                Text title = GetVariable<Text>("lbTitle");
                Text content = GetVariable<Text>("lbContent");
                Text btn1Label = GetVariable<Text>("lbButton1");
                Text btn2Label = GetVariable<Text>("lbButton2");
                UIEventHandler btn1 = GetVariable<UIEventHandler>("Button1");
                UIEventHandler btn2 = GetVariable<UIEventHandler>("Button2");
                Text lbCost = GetVariable<Text>("lbCost");
                // btn1, btn2, doubleCost and, outside OnlyShow, lbCost are used without checks
                // below, so the prefab must provide them.
                RectTransform doubleCost = GetVariable<RectTransform>("DoubleCost");
                
                if (title)
                {
                    title.text = rewardData.Title;
                }
                if (content)
                {
                    content.text = rewardData.Content;
                }
                if (btn1Label)
                {
                    btn1Label.text = rewardData.Btn1Label;
                }
                if (btn2Label)
                {
                    btn2Label.text = rewardData.Btn2Label;
                }

                RectTransform btn2Rect = btn2.transform as RectTransform;
                Vector2 btn2Position = btn2Rect.anchoredPosition;
                if (rewardData.OnlyShow)
                {
                    btn2Position.x = 0;
                    btn1.gameObject.SetActive(false);
                    doubleCost.gameObject.SetActive(false);
                }
                else
                {
                    // Offsets the second button so both fit; OnlyShow puts it at x = 0 instead.
                    btn2Position.x = 125;
                    btn1.gameObject.SetActive(true);
                    doubleCost.gameObject.SetActive(true);
                    lbCost.text = rewardData.Cost.ToString();
                }
                btn2Rect.anchoredPosition = btn2Position;


                // Null Rewards leave the previous list in place. Otherwise the list is rebuilt
                // keyed by Gid, so items sharing a Gid collapse into one cell.
                if (rewardData.Rewards != null)
                {
                    mDataSource.Clear();
                    foreach (var item in rewardData.Rewards)
                    {
                        mDataSource.AddOrUpdateItem(item.Gid, item);
                    }
                }
            }
        }

        /// <summary>
        /// The handler for the clicked button must be set, since it is invoked without a null
        /// check.
        /// </summary>
        protected override void OnClick(UIEventHandler sender)
        {
            RewardData rewardData = Data as RewardData;
            if (rewardData != null)
            {
                if (sender.ClickEvent == "Button1")
                {
                    rewardData.Btn1Handler();
                }
                else if (sender.ClickEvent == "Button2")
                {
                    rewardData.Btn2Handler();
                }
            }
        }


    }
}
