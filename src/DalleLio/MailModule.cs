/*
 * Keeps the client copy of the player's mail, keyed by Gid, and turns it into scroll-list items,
 * operation requests and the main-menu mail red dot. The list is requested on player login. Each
 * S2CMailList reply is merged into mMails, re-broadcast to listeners, and flags a red-dot recount,
 * which runs from OnUpdate through TryCountReddot. ReqDeleteAll and ReqReceiveAll send operation
 * types 3 and 2 with a null Gid.
 */
using IxneNo.Core;
using PelbeRa;
using System.Collections.Generic;

namespace DalleLio
{
    public class MailModule : BaseModule
    {
        /// <summary>
        /// Entries are reused and refreshed in place by Restore. The objects that GetMailList hands
        /// to the data source are therefore the same ones later replies update.
        /// </summary>
        private Dictionary<string, IxneNo.Core.MailItem> mMails = new Dictionary<string, IxneNo.Core.MailItem>();

        protected override void OnCreate()
        {
            AddNetEventHandler(eEvent.S2CMailList, S2CMailList);
        }

        protected override void OnPlayerLogin(object args)
        {
            base.OnPlayerLogin(args);

            ReqMailList();
        }

        /// <summary>
        /// Type 0 wipes the cache first, so its items become the whole list. Any other type merges:
        /// unknown Gids are added and known ones restored, and mail missing from the message is
        /// kept. The event goes out after the merge, so listeners read the updated cache.
        /// </summary>
        protected void S2CMailList(ProtoMessage args)
        {
            var message = args as S2CMailList;
            if (message.Type == 0)
            {
                mMails.Clear();
            }

            if (message.Items != null)
            {
                foreach (var item in message.Items)
                {
                    if (!mMails.TryGetValue(item.Gid, out IxneNo.Core.MailItem mail))
                    {
                        mail = new IxneNo.Core.MailItem();
                        mMails.Add(item.Gid, mail);
                    }
                    mail.Restore(item);
                }
            }

            Context.SendEvent(eEvent.S2CMailList, message);

            NeedCountReddot = true;
        }

        /// <summary>
        /// Mail with Status 3 is removed from the data source by Gid, and all other mail is added
        /// or updated, with isUpdate passed through. When the cache is empty the data source is
        /// cleared instead, so a type-0 reply with no items empties the view.
        /// </summary>
        public void GetMailList(ScrollDataSource dataSource, bool isUpdate)
        {
            if(mMails.Count > 0)
            {
                foreach (var item in mMails)
                {
                    // 附件已领的就移除
                    if (item.Value.Status == 3)
                    {
                        dataSource.RemoveItem(item.Value.Gid);
                    }
                    else
                    {
                        dataSource.AddOrUpdateItem(item.Value.Gid, item.Value, isUpdate);
                    }
                }
            }
            else
            {
                dataSource.Clear();
            }
        }

        /// <summary>
        /// A null mail sends nothing. Reading an already-read mail (type 1, Status 1) or claiming
        /// claimed attachments (type 2, Status 3) is skipped on the client.
        /// </summary>
        public void ReqOperateMail(IxneNo.Core.MailItem mail, int type)
        {
            if(mail != null)
            {
                // -邮件状态: 0-未读邮件 1-已读邮件 2-附件未领 3-附件已领
                if (type == 1 && mail.Status == 1)
                {
                    // 读取-已读邮件 就不发送请求
                    return;
                }
                else if (type == 2 && mail.Status == 3)
                {
                    // 领取-附件已领 就不发送请求
                    return;
                }

                var req = new C2SOperateMail();
                req.Type = type;
                req.Gid = mail.Gid;
                SendNetEvent(eEvent.C2SOperateMail, req);
            }
        }

        public void ReqDeleteAll()
        {
            var req = new C2SOperateMail();
            req.Type = 3;
            req.Gid = null;
            SendNetEvent(eEvent.C2SOperateMail, req);
        }

        public void ReqReceiveAll()
        {
            var req = new C2SOperateMail();
            req.Type = 2;
            req.Gid = null;
            SendNetEvent(eEvent.C2SOperateMail, req);
        }

        private void ReqMailList()
        {
            var req = new C2SMailList();
            SendNetEvent(eEvent.C2SMailList, req);
        }

        protected override void CountReddot()
        {
            // For example, mails with statuses 0, 2 and 3, plus one with Status 1 and a non-empty
            // Attachments string, give remain = 3.
            var remain = 0;
            if (mMails.Count > 0)
            {
                foreach (var item in mMails)
                {
                    // Unread mail counts, and so does read mail whose attachment is unclaimed or that
                    // still holds an attachment string.
                    if (item.Value.Status == 0 || item.Value.Status == 2 || (item.Value.Status == 1 && !string.IsNullOrEmpty(item.Value.Attachments)))
                    {
                        remain++;
                    }
                }
            }

            ReddotManager.UpdateReddot(eReddot.MainMenu_Mail.ToString(), remain);
        }

        /// <summary>
        /// Runs every update, but the count itself is left to TryCountReddot, which this module
        /// drives through NeedCountReddot.
        /// </summary>
        protected override void OnUpdate(float deltaTime)
        {
            TryCountReddot();
        }
    }
}
