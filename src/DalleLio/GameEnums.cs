/*
 * Enums for task status, task conditions and an extra upgrade-settings bit, plus helpers that turn
 * enum values and longs into int.
 */
namespace DalleLio
{
    /// <summary>
    /// 任务状态(TaskItem.Status)
    /// </summary>
    public enum eTaskStatus
    {
        TASK_ACTION,
        TASK_FINISH,
        TASK_FINISHED,
    }

    /// <summary>
    /// 任务条件(任务表 Condition)
    /// </summary>
    public enum eTaskCondition
    {
        /// <summary>
        /// Starting at 1 gives the following members 2 to 5 in order.
        /// </summary>
        TASKCONDITION_REACH_LEVEL = 1,
        TASKCONDITION_ACTIVE_COMMON,
        TASKCONDITION_RAID_FINISH,
        TASKCONDITION_RAID_SWEEP,
        TASKCONDITION_TOWER_FINISH,
    }

    /// <summary>
    /// 突破设置里元素之外的位，1~5 为五行灵根
    /// </summary>
    public enum eUpgradeSettings
    {
        /// <summary>
        /// Value 6 follows the five element values 1 to 5.
        /// </summary>
        UseItem = 6,
    }

    public static class EnumExtensions
    {
        /// <summary>
        /// Convert.ToInt32 reads the enum's underlying value and throws OverflowException when it
        /// lies outside int range.
        /// </summary>
        public static int ToInt(this System.Enum value)
        {
            return System.Convert.ToInt32(value);
        }

        public static int ToInt(this long value)
        {
            // In an unchecked context only the low 32 bits survive, e.g. 4294967297 becomes 1.
            return (int)value;
        }
    }
}
