/*
 * One task row. It builds the description from the task's condition, labels and reskins the claim
 * button by status, and lists reward items in its own nested scroll view. Clicking the button asks
 * TaskModule to claim the reward. UpdateView(true), called on data refresh and task updates,
 * redraws only the text and the button. UpdateView(false), called on show and on data change, also
 * rebuilds the reward list.
 */
using UnityEngine;
using UnityEngine.UI;
using IxneNo.Core;
using ZenroNor;

namespace DalleLio
{
    public class UITaskItem : UIBase
    {
        UISpriteSwapper mButtonStates;

        UIScrollView mScrollView;
        ScrollDataSource mDataSource;

        /// <summary>
        /// The reward data source lives as long as the row and is bound to the scroll view again on
        /// every show.
        /// </summary>
        public UITaskItem()
        {
            mDataSource = new ScrollDataSource();
            mDataSource.InitScrollItem(typeof(UIBaseItem), "Item128", "UI/Common/Item128");
        }

        protected override void AddPlayerEventHandlers()
        {
            AddPlayerEventHandler(eEvent.S2CUpdateTasks, S2CUpdateTasks);
        }
        protected override void OnRefreshData()
        {
            UpdateView(true);
        }
        protected override void OnUpdateData(object newData, object oldData)
        {
            UpdateView(false);
        }
        protected void S2CUpdateTasks(object args)
        {
            UpdateView(true);
        }
        protected override void OnShow()
        {
            UIEventHandler button = GetVariable<UIEventHandler>("Button");
            if (button)
            {
                mButtonStates = button.GetComponent<UISpriteSwapper>();
            }

            mScrollView = GetVariable<UIScrollView>("ScrollView");
            mScrollView.UpdateDataSource(mDataSource);

            UpdateView(false);
        }
        protected override void OnHide()
        {
            mButtonStates = null;
            mScrollView.RemoveDataSource();
            base.OnHide();
        }
        protected override void OnClick(UIEventHandler sender)
        {
            if(sender.ClickEvent == "ClickButton")
            {
                LocalPlayer.AddComponent<TaskModule>().ReqGainTaskReward(Data as TaskItem);
            }
        }
        protected void UpdateView(bool bRefresh)
        {
            TaskItem item = Data as TaskItem;
            if (item != null && View != null)
            {
                Text lbTask = GetVariable<Text>("lbTask");
                Text lbButton = GetVariable<Text>("lbButton");
                if(lbTask)
                {
                    if(item.Cfg.Condition == (long)eTaskCondition.TASKCONDITION_REACH_LEVEL)
                    {
                        var fmt = Multilingual.GetText(item.Cfg.Desc);
                        // For a level condition, Num is a level that is turned into a state name
                        // for the format.
                        string stateLevelName = TextHelper.GetStateLevelName(Singleton<DBManager>.Instance.FindStateByLevel(item.Cfg.Num));
                        lbTask.text = string.Format(fmt, stateLevelName);
                    }
                    else if(item.Cfg.Condition == (long)eTaskCondition.TASKCONDITION_ACTIVE_COMMON)
                    {
                        string fmt = Multilingual.GetText(item.Cfg.Desc);
                        // The parameter packs two text offsets. For example, 2005 gives text 16302
                        // from 2005/1000 and text 16105 from 2005%1000.
                        string activeType = Multilingual.GetText(16300 + item.Cfg.ConditionParameter / 1000);
                        string activeName = Multilingual.GetText(16100 + item.Cfg.ConditionParameter % 1000);

                        // When Num is 1, the count is left out of the format arguments.
                        if (item.Cfg.Num == 1)
                        {
                            lbTask.text = string.Format(fmt, activeType, activeName);
                        }
                        else
                        {
                            lbTask.text = string.Format(fmt, activeType, activeName, item.Cfg.Num);
                        }
                    }
                    else
                    {
                        string conditionStr = "";
                        string fmt = Multilingual.GetText(item.Cfg.Desc);
                        // With no parameter, the format gets Num as its first argument. With a
                        // parameter but a condition other than raid or tower, it gets an empty
                        // string.
                        if (item.Cfg.ConditionParameter > 0)
                        {
                            if (item.Cfg.Condition == (long)eTaskCondition.TASKCONDITION_RAID_FINISH ||
                                item.Cfg.Condition == (long)eTaskCondition.TASKCONDITION_RAID_SWEEP)
                            {
                                // For example, parameter 1012 shows as "12" followed by a suffix.
                                conditionStr = (item.Cfg.ConditionParameter - 1000).ToString() + "级";
                            }
                            else if (item.Cfg.Condition == (long)eTaskCondition.TASKCONDITION_TOWER_FINISH)
                            {
                                string towerType = "";
                                long level = 0;
                                // A parameter above 3000, above 2000, or neither picks one of
                                // three tier names, and the remainder gives the level. For
                                // example, 2015 gives level 15 and text 11015.
                                if (item.Cfg.ConditionParameter > 3000)
                                {
                                    towerType = "困难级";
                                    level = item.Cfg.ConditionParameter % 3000;
                                }
                                else if (item.Cfg.ConditionParameter > 2000)
                                {
                                    towerType = "中等级";
                                    level = item.Cfg.ConditionParameter % 2000;
                                }
                                else
                                {
                                    towerType = "普通级";
                                    level = item.Cfg.ConditionParameter % 1000;
                                }

                                conditionStr = Multilingual.GetText(11000 + level) + towerType;
                            }
                        }
                        else
                        {
                            conditionStr = item.Cfg.Num.ToString();
                        }

                        // Appends progress over target. For example, progress 3 and Num 5 adds
                        // "(3/5)".
                        lbTask.text = string.Format(fmt + "({1}/{2})", conditionStr, item.Progress, item.Cfg.Num);
                    }
                }
                if (lbButton)
                {
                    // A status other than these three leaves the label unchanged.
                    if(item.Status == (int)eTaskStatus.TASK_ACTION)
                    {
                        lbButton.text = "未完成";
                    }
                    else if(item.Status == (int)eTaskStatus.TASK_FINISH)
                    {
                        lbButton.text = "可领取";
                    }
                    else if(item.Status == (int)eTaskStatus.TASK_FINISHED)
                    {
                        lbButton.text = "已领取";
                    }
                }
                if (mButtonStates)
                {
                    // Skin 1 is used only for a task that can be claimed, and 0 otherwise.
                    mButtonStates.SetSkin(item.Status == (int)eTaskStatus.TASK_FINISH ? 1 : 0);
                }
                // Rewards come from config and are fixed when the TaskItem is built, so a refresh
                // skips rebuilding them.
                if(!bRefresh)
                {
                    mDataSource.Clear();
                    foreach (var reward in item.Rewards)
                    {
                        mDataSource.AddOrUpdateItem(reward.Gid, reward, false);
                    }
                }
            }
        }
    }
}
