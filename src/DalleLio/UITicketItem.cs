/*
 * Ticket counter widget that shows remaining uses with a refill countdown and lets the player buy
 * more. The ticket comes from SetTicket; until then clicks and updates do nothing.
 */
using IxneNo.Core;
using UnityEngine.UI;

namespace DalleLio
{
    /// <summary>
    /// 次数门票UI控件
    /// </summary>
    public class UITicketItem : BaseViewComponent
    {
        public override string ViewName => "TicketItem";

        private Text mRemain;

        private TicketItem mTicket;

        protected override void OnShow()
        {
            mRemain = GetVariable<Text>("lbRemain");
        }

        /// <summary>
        /// Buying is refused, in this order, when uses are full, when the daily purchase limit is
        /// reached, or when the bag's LinShiNum is below Price. Only then is a confirmation alert
        /// shown, and its confirm runs the ticket's AddTicketHandler.
        /// </summary>
        protected override void OnClick(UIEventHandler sender)
        {
            if(sender.ClickEvent == "AddCount")
            {
                if (mTicket != null)
                {
                    if (mTicket.Remain >= mTicket.MaxCount)
                    {
                        GNotice.Show("次数已满,无需购买");
                        return;
                    }
                    if (mTicket.BuyCount >= mTicket.MaxBuyCount)
                    {
                        GNotice.Show("已达每日购买上限");
                        return;
                    }
                    BagModule bagModule = LocalPlayer.GetComponent<BagModule>();
                    if(bagModule.LinShiNum >= mTicket.Price)
                    {
                        AlertAddCount();
                    }
                    else
                    {
                        AlertUtil.AlertNotEnoughLingshi();
                    }
                }
            }
        }

        public void SetTicket(TicketItem ticket)
        {
            this.mTicket = ticket;
        }

        private void AlertAddCount()
        {
            AlertData data = new AlertData();
            data.Title = "提示";
            data.Content = $"是否花费{mTicket.Price}灵石增加次数";
            data.CancelLabel = "取消";
            data.ConfirmLabel = "确认";
            data.ConfirmHandler = mTicket.AddTicketHandler;
            Gui.OpenWindow(eUIWindow.Alert, data);
        }

        /// <summary>
        /// Below the maximum, the label shows remain/max with a countdown, but only while
        /// RemainSeconds is positive; otherwise the old text stays. At the maximum it shows the
        /// full marker instead. E.g. 2 of 5 with 90 s left shows 2/5 and the formatted 90 s.
        /// </summary>
        protected override void OnUpdate(float deltaTime)
        {
            if(mRemain && mTicket != null)
            {
                int remain = mTicket.Remain;
                if (remain < mTicket.MaxCount)
                {
                    double subTime = mTicket.RemainSeconds;
                    if (subTime > 0)
                    {
                        mRemain.text = $"剩余次数{remain}/{mTicket.MaxCount}({TimeHelper.GetTimeText(subTime)})";
                    }
                }
                else
                {
                    mRemain.text = $"剩余次数{remain}/{mTicket.MaxCount}(次数已满)";
                }
            }

        }
    }
}
