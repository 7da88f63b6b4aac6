/*
 * Tab page that lists tasks whose Cfg.Type equals the number in the tab button's ExtraData. They
 * are sorted with claimable tasks first, then unfinished, then claimed, and each group by
 * ascending config id. The data source and its sort are created on the first show and bound to the
 * scroll view on each show; OnHide unbinds them. This view has no task-update handler, so rows
 * refresh through UITaskItem's own handler.
 */
using UnityEngine;
using UnityEngine.UI;
using ZenroNor;
using IxneNo.Core;
using System;

namespace DalleLio
{
    public class UITaskTabView : UITabView
    {
        UIScrollView mScrollView;
        ScrollDataSource mDataSource;
        protected override void OnShow()
        {
            base.OnShow();

            if (mDataSource == null)
            {
                mDataSource = new ScrollDataSource();
                mDataSource.InitScrollItem(typeof(UITaskItem), "TaskItem", "UI/Wanbaolou/TaskItem");
                // Returns -1 when a goes first. For example, an unfinished task placed against a
                // claimable one returns 1, which moves it after the claimable task.
                mDataSource.SortFunc = (a, b) =>
                {
                    TaskItem task1 = a.Data as TaskItem;
                    TaskItem task2 = b.Data as TaskItem;
                    if (task1 != null && task2 != null)
                    {
                        if (task1.Status == (int)eTaskStatus.TASK_ACTION)
                        {
                            if(task2.Status == (int)eTaskStatus.TASK_ACTION)
                            {
                                return task1.Cfg.Id < task2.Cfg.Id ? -1 : 1;
                            }
                            else
                            {
                                return task2.Status == (int)eTaskStatus.TASK_FINISH ? 1 : -1;
                            }
                        }
                        else if (task1.Status == (int)eTaskStatus.TASK_FINISH)
                        {
                            if(task2.Status == (int)eTaskStatus.TASK_FINISH)
                            {
                                return task1.Cfg.Id < task2.Cfg.Id ? -1 : 1;
                            }
                            else
                            {
                                return -1;
                            }
                        }
                        else if(task1.Status == (int)eTaskStatus.TASK_FINISHED)
                        {
                            if(task2.Status == (int)eTaskStatus.TASK_FINISHED)
                            {
                                return task1.Cfg.Id < task2.Cfg.Id ? -1 : 1;
                            }
                            else
                            {
                                return 1;
                            }
                        }
                    }
                    // Reached when either entry is not a TaskItem, or when task1's status is none
                    // of the three.
                    return 0;
                };
            }

            mScrollView = GetVariable<UIScrollView>("ScrollView");
            mScrollView.UpdateDataSource(mDataSource);

            UpdateView();
        }
        protected void UpdateView()
        {
            TaskModule taskModule = LocalPlayer.AddComponent<TaskModule>();
            // ExtraData must parse as an integer, because int.Parse throws otherwise.
            int type = int.Parse(TabButton.ExtraData);

            foreach (var kv in taskModule.Tasks)
            {
                if(kv.Value.Cfg.Type == type)
                {
                    // Keyed by the config id string, so repeated calls reuse the same keys.
                    mDataSource.AddOrUpdateItem(kv.Key.ToString(), kv.Value);
                }
            }
        }
        protected override void OnHide()
        {
            if (mScrollView)
            {
                mScrollView.RemoveDataSource();
                mScrollView = null;
            }
            base.OnHide();
        }
    }
}
