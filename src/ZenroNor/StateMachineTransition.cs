/*
 * Transition read from config at creation: source and destination state names, exit time and
 * duration defaulting to 0, and conditions built through DBManager.GetConditions, so
 * DBManager.Init must have run first.
 */
using IxneNo.Core;

namespace ZenroNor
{
    public class StateMachineTransition : DBObjectRuntime, IStateMachineTransition
    {
        public string SrcState { get; private set; } // 源状态
        public string DstState { get; private set; } // 目标状态
        public float ExitTime { get; private set; } // 退出时间
        public float Duration { get; private set; } // 切换动画持续时间
        public FastArray<Condition> Conditions { get; private set; } // 条件分支

        public StateMachineTransition() : base()
        {
            Conditions = new FastArray<Condition>(1);
        }

        protected override void SuperCreate()
        {
            base.SuperCreate();
            SrcState = GetVariable<string>("SrcState");
            DstState = GetVariable<string>("DstState");
            ExitTime = GetVariable("ExitTime", 0.0f);
            Duration = GetVariable("Duration", 0.0f);
            // The list is cleared and refilled, keeping only the conditions that resolve.
            Singleton<DBManager>.Instance.GetConditions(GetVariable<FastArray<DBObject>>("Conditions"), Conditions);
        }
    }
}
