/*
 * Tracks task progress and reward claiming. OnCreate builds one TaskItem per task-table row and
 * registers the server handlers. Login requests task types 1 and 2. Updates from the server
 * restore progress and status by config id, show a success notice for a pending claim, and are
 * raised again as a context event. CountReddot counts tasks that can be claimed into Tab1 and Tab2
 * and rebuilds the main-menu total from all four tab badges.
 */
using ZenroNor;
using IxneNo.Core;
using PelbeRa;
using CyvoTra;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DalleLio
{
    /// <summary>
    /// Holds a task config, its reward items built once from that config, and the server's progress
    /// and status, both of which stay 0 until Restore.
    /// </summary>
    public class TaskItem
    {
        public Task Cfg { get; private set; }
        public List<BaseItem> Rewards { get; private set; }
        public int Progress { get; private set; } = 0;
        public int Status { get; private set; } = 0;

        public TaskItem(Task cfg)
        {
            Cfg = cfg;
            Rewards = BaseItem.CreateItems(cfg.Rewards, eObtainWay.Task);
        }

        public void Restore(int progress, int status)
        {
            Progress = progress;
            Status = status;
        }
    }

    public class TaskModule : BaseModule
    {
        public Dictionary<long, TaskItem> Tasks { get; private set; }
        /// <summary>
        /// Config Id of the last claimed task, or 0 when none is pending. It is used to show the
        /// success notice once the update arrives.
        /// </summary>
        private long mGainRequest = 0;

        protected override void OnCreate()
        {
            base.OnCreate();
            InitTasks();
            AddNetEventHandler(eEvent.S2CUpdateTasks, S2CUpdateTasks);
            AddNetEventHandler(eEvent.S2CGainTaskReward, S2CGainTaskReward);
        }
        protected void InitTasks()
        {
            List<CyvoTra.Task> tasks = Singleton<DBManager>.Instance.Tables.Tasks;

            Tasks = new Dictionary<long, TaskItem>();
            foreach (var item in tasks)
            {
                // Dictionary.Add throws on a repeated Id, so task Ids must be unique.
                Tasks.Add(item.Id, new TaskItem(item));
            }
        }
        protected override void OnPlayerLogin(object args)
        {
            ReqTaskInfo(1);
            ReqTaskInfo(2);
        }
        public void ReqTaskInfo(int type)
        {
            C2STaskInfo req = new C2STaskInfo();
            req.Type = type;
            SendNetEvent(eEvent.C2STaskInfo, req);
        }
        public void ReqGainTaskReward(TaskItem item)
        {
            if (item != null)
            {
                // Only tasks in TASK_FINISH status send a claim. Any other status is ignored
                // without a notice.
                if(item.Status == (int)eTaskStatus.TASK_FINISH)
                {
                    mGainRequest = item.Cfg.Id;

                    C2SGainTaskReward req = new C2SGainTaskReward();
                    req.ConfigId = item.Cfg.Id;
                    SendNetEvent(eEvent.C2SGainTaskReward, req);
                }
            }
        }
        protected void S2CUpdateTasks(ProtoMessage args)
        {
            S2CUpdateTasks rsp = args as S2CUpdateTasks;
            if (rsp != null && rsp.Items != null)
            {
                foreach (var item in rsp.Items)
                {
                    TaskItem task;
                    if (Tasks.TryGetValue(item.ConfigId, out task))
                    {
                        // The notice shows only when the pending task comes back as TASK_FINISHED.
                        // The pending id is then cleared so later updates do not repeat the
                        // notice.
                        if (item.ConfigId == mGainRequest && item.Status == (int)eTaskStatus.TASK_FINISHED)
                        {
                            GNotice.Show("领取成功");
                            mGainRequest = 0;
                        }
                        task.Restore(item.Progress, item.Status);
                    }
                }

                Context.SendEvent(eEvent.S2CUpdateTasks, rsp);
            }

            // Set even when the reply is null or has no items.
            NeedCountReddot = true;
        }
        protected void S2CGainTaskReward(ProtoMessage args)
        {

        }
        /// <summary>
        /// Counts TASK_FINISH tasks by config type: type 1 feeds Tab1 and type 2 feeds Tab2. Tab3
        /// and Tab4 are read back from the shop module's last write so the main-menu value stays
        /// the sum of all four tabs.
        /// </summary>
        protected override void CountReddot()
        {
            int daily = 0, weekly = 0;
            foreach (var kv in Tasks)
            {
                if (kv.Value.Status == (int)eTaskStatus.TASK_FINISH)
                {
                    if (kv.Value.Cfg.Type == 1)
                        daily++;
                    else if (kv.Value.Cfg.Type == 2)
                        weekly++;
                }
            }

            int tab3 = ReddotManager.GetReddot(eReddot.Wanbaolou_Tab3.ToString());
            int tab4 = ReddotManager.GetReddot(eReddot.Wanbaolou_Tab4.ToString());
            ReddotManager.UpdateReddot(eReddot.Wanbaolou_Tab1.ToString(), daily);
            ReddotManager.UpdateReddot(eReddot.Wanbaolou_Tab2.ToString(), weekly);
            ReddotManager.UpdateReddot(eReddot.MainMenu_Wanbaolou.ToString(), daily + weekly + tab3 + tab4);
        }
        protected override void OnUpdate(float deltaTime)
        {
            TryCountReddot();
        }
    }
}
