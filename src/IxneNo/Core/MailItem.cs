/*
 * Holds one mail whose attachments are kept as a single comma-separated string and parsed into
 * items on each read of Items. Create fills a new mail with a fresh GUID and the server-adjusted
 * current time, and Restore copies every field from a PelbeRa.MailItem.
 */
using System;
using System.Collections.Generic;
using PelbeRa;

namespace IxneNo.Core
{
    public class MailItem
    {
        public string Gid;
        public string Sender;
        public long SendTime;
        public int Status;
        public string Title;
        public string Content;
        public string Attachments;
        public List<BaseItem> Items
        {
            get
            {
                // Builds a new list on every read, so changes to the returned items are not kept.
                // A null Attachments throws here.
                return BaseItem.CreateItems(Attachments.Split(Separator), eObtainWay.None);
            }
        }

        public static readonly char[] Separator = new char[] { ',' };

        public static MailItem Create(string sender, string title, string content, string attachments = "")
        {
            MailItem mail = new MailItem();
            mail.Gid = Guid.NewGuid().ToString();
            mail.Sender = sender;
            // TimeHelper.Now includes any offset set by SetServerTime.
            mail.SendTime = TimeHelper.Now;
            mail.Status = 0;
            mail.Title = title;
            mail.Content = content;
            mail.Attachments = attachments;
            return mail;
        }

        public void Restore(PelbeRa.MailItem data)
        {
            Gid = data.Gid;
            Sender = data.Sender;
            SendTime = data.SendTime;
            Status = data.Status;
            Title = data.Title;
            Content = data.Content;
            Attachments = data.Attachments;
        }
    }
}
