/*
 * Tracks a daily allowance of uses. Uses come back one every Interval minutes up to MaxCount,
 * extra ones can be bought for Lingshi up to MaxBuyCount times a day, and both counts reset on a
 * new day. Every read of Remain, BuyCount or CanBuy first runs Check, which applies the day reset
 * or catches up on regeneration, so reads can change state. Build must run first to load the
 * limits, and Restore and ToPbTicket move state to and from a PelbeRa.Ticket.
 */
using System.Collections.Generic;
using System;

using PelbeRa;

namespace IxneNo.Core
{
    public class TicketItem
    {
        public int Price;
        public int Interval;
        public int MaxCount;
        public int MaxBuyCount;

        public double RemainSeconds
        {
            get
            {
                // Seconds left until the next use comes back, counted from LastRecoverTime; with
                // Interval 30 and 10 minutes elapsed this gives 1200.
                return Interval * 60 - TimeHelper.SecondsSince(LastRecoverTime);
            }
        }

        private int mRemain;
        private int mBuyCount;
        public int Remain
        {
            get
            {
                Check();
                return mRemain;
            }
        }

        public int BuyCount
        {
            get
            {
                Check();
                return mBuyCount;
            }
        }

        public bool CanBuy
        {
            get
            {
                Check();
                return mBuyCount < MaxBuyCount && mRemain < MaxCount;
            }
        }

        public long LastRecoverTime { get; private set; }
        public long LastResetTime { get; private set; }

        public Action AddTicketHandler { get; private set; }
        public string Name { get; private set; }

        public TicketItem(string name = "Ticket")
        {
            Name = name;
        }

        /// <summary>
        /// Settings are read in the order max count, interval in minutes, price, max buy count, so
        /// a list with fewer than four entries throws.
        /// </summary>
        public TicketItem Build(List<long> settings, Action addTicketHandler = null)
        {
            Price = (int)settings[2];
            Interval = (int)settings[1];
            MaxCount = (int)settings[0];
            MaxBuyCount = (int)settings[3];
            AddTicketHandler = addTicketHandler;
            return this;
        }

        private void Check()
        {
            if (TimeHelper.IsToday(LastResetTime))
            {
                // Same day: one use is added per whole Interval elapsed, and LastRecoverTime
                // advances one Interval per step so leftover minutes carry over. Example: Interval
                // 30, 70 minutes elapsed and 1 use left of 5 gives 3 uses, with 10 minutes
                // carried. Because the test is strictly greater, exactly 30 minutes does not yet
                // count.
                while (mRemain < MaxCount)
                {
                    if (TimeHelper.MinutesSince(LastRecoverTime) > Interval)
                    {
                        mRemain++;
                        LastRecoverTime += TimeHelper.Minute2MS * Interval;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            else
            {
                // New day: refill to MaxCount and clear purchases; LastRecoverTime is left as it
                // was.
                mRemain = MaxCount;
                mBuyCount = 0;
                LastResetTime = TimeHelper.Now;
            }
        }

        public bool TryBuy(IBag bag)
        {
            if (CanBuy)
            {
                // The use is added only after payment succeeds, and CanBuy requires Remain to be
                // below MaxCount.
                if (bag.TryConsumeLingshi(Price))
                {
                    mBuyCount++;
                    mRemain++;
                    return true;
                }
            }
            return false;
        }

        public bool TryUse()
        {
            if (Remain > 0)
            {
                mRemain--;
                // Starts the regeneration clock only when dropping from full, so a use taken while
                // already below full does not restart the wait.
                if (mRemain == MaxCount - 1)
                {
                    LastRecoverTime = TimeHelper.Now;
                }
                return true;
            }
            return false;
        }

        public void Restore(int remain, int buyCount, long lastResetTime, long lastRecoverTime)
        {
            mRemain = remain;
            mBuyCount = buyCount;
            LastResetTime = lastResetTime;
            LastRecoverTime = lastRecoverTime;
        }

        public void Restore(Ticket ticket)
        {
            mRemain = ticket.Remain;
            mBuyCount = ticket.BuyCount;
            LastResetTime = ticket.LastResetTime;
            LastRecoverTime = ticket.LastRecoverTime;
        }

        public Ticket ToPbTicket()
        {
            Ticket ticket = new Ticket();
            // Reads through the properties, so the saved values reflect a Check done at save time.
            ticket.Remain = this.Remain;
            ticket.BuyCount = this.BuyCount;
            ticket.LastResetTime = this.LastResetTime;
            ticket.LastRecoverTime = this.LastRecoverTime;
            return ticket;
        }
    }
}
