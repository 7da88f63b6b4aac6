/*
 * Draws one row of the leaderboard list from a RankingItem built by RankingModule. It redraws
 * whenever the row is shown, refreshed or given new data, showing the rank, the name and a value
 * text, or a placeholder for padding rows. A background marks the top three ranks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using IxneNo.Core;
using ZenroNor;
using PelbeRa;
using CyvoTra;

namespace DalleLio
{
    public class UIRankingItem : UIBase
    {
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

        protected virtual void UpdateView()
        {
            RankingItem itemData = Data as RankingItem;
            // Does nothing until the data is a RankingItem and the view is loaded.
            if (itemData != null && View != null)
            {
                Text lbName = GetVariable<Text>("lbName");
                Text lbInfo = GetVariable<Text>("lbInfo");

                Text lbRank= GetVariable<Text>("lbRank");
                UISpriteSwapper rankBg = GetVariable<UISpriteSwapper>("RankBg");
                lbRank.text = itemData.Rank.ToString();
                // Padding rows have null Data and show text 16001 with an empty info line.
                if (itemData.Data == null)
                {
                    lbName.text = Multilingual.GetText(16001);
                    lbInfo.text = "";
                }
                else
                {

                    lbName.text = itemData.Data.Name;
                  // The info text id is 16400 plus the leaderboard type, filled with Value1.
                  lbInfo.text=  string.Format(Multilingual.GetText(16400+itemData.Type), itemData.Data.Value1);
                  

                }
                // Ranks 1 to 3 show the background with skin rank minus 1, so rank 2 uses skin 1.
                // Any higher rank hides it.
                if (itemData.Rank > 3)
                {   rankBg.gameObject.SetActive(false);

                }
                else
                {
                    rankBg.gameObject.SetActive(true);
                    rankBg.SetSkin(itemData.Rank - 1);
                }
                
            }
        }
    }
}
