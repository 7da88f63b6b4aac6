/*
 * One layer of a state machine: a list of states created from config, one of them current, plus an
 * optional AnyState whose transitions are checked first. Run forces the default state. Update
 * ticks the current state every frame and, only when a flag is set, looks for a transition, resets
 * the triggers it used and switches. The flag is set by the owner's TriggerUpdate and on every
 * state entry. Context comes from the owning StateMachine, which must have a context before any
 * switch happens.
 */
using IxneNo.Core;

namespace ZenroNor
{
    /// <summary>
    /// Transition used for forced switches; the layer reuses one instance and overwrites it on
    /// every ForceToState.
    /// </summary>
    internal class ForceTransition : IStateMachineTransition
    {
        public float Duration { get; set; }
        public float ExitTime { get; set; }
        public string SrcState { get; set; }
        public string DstState { get; set; }
        public FastArray<Condition> Conditions { get; set; }
    }
    public class StateMachineLayer : DBObjectRuntime
    {
        private FastArray<StateMachineState> mStates = new FastArray<StateMachineState>(1);
        private StateMachineState mAnyState;
        private StateMachineState mCurState;
        private StateMachine mOwner;
        private ForceTransition mForceTransition = new ForceTransition();
        private bool mWaitUpdate = false;
        public IAgentContext Context { get => mOwner == null ? null : mOwner.Context; }
        public int Index { get; private set; }
        public string Default { get; private set; } // 默认状态
        protected override void SuperCreate()
        {
            base.SuperCreate();

            var list = mStates;
            list.Clear();
            var states = GetVariable<FastArray<DBObject>>("States");
            if (states != null)
            {
                var count = states.Count;
                for (int i = 0; i < count; ++i)
                {
                    var state = states[i].PopRuntime<StateMachineState>();
                    state.Init(this);
                    list.Add(state);
                    if (state is AnyState)
                    {
                        // When several states are AnyState, the last one listed is kept.
                        mAnyState = state;
                    }
                }
            }
            Default = GetVariable<string>("Default");
        }
        protected override void OnRecycle()
        {
            Stop();
        }
        /// <summary>
        /// 运行状态机
        /// </summary>
        public void Run()
        {
            // If Default names no state, the layer ends up with no current state and Update does
            // nothing.
            ForceToState(Default);
        }
        /// <summary>
        /// 停止状态机
        /// </summary>
        public void Stop()
        {
            if (mCurState != null)
            {
                // Exit gets null because there is no transition, and no exit event is sent here.
                mCurState.Exit(null);
                mCurState = null;
            }

            mWaitUpdate = false;
        }
        /// <summary>
        /// 初始化状态机
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="index"></param>
        public void Init(StateMachine owner, int index)
        {
            Index = index;
            mWaitUpdate = false;
            mOwner = owner;
        }
        /// <summary>
        /// 触发状态机更新
        /// </summary>
        public void TriggerUpdate()
        {
            mWaitUpdate = true;
        }
        /// <summary>
        /// 强制进入某状态
        /// </summary>
        /// <param name="stateName"></param>
        public void ForceToState(string stateName, float transitionDuration = 0.0f)
        {
            var trans = mForceTransition;
            trans.SrcState = null;
            trans.DstState = stateName;
            trans.Duration = transitionDuration;
            if (mCurState != null)
            {
                trans.SrcState = mCurState.ConfigName;
                trans.ExitTime = mCurState.CurTime;
            }
            DoTransition(trans);
        }

        private StateMachineState GetState(string name)
        {
            var states = mStates;
            var count = states.Count;
            if (count > 0)
            {
                StateMachineState item;
                for (int i = 0; i < count; ++i)
                {
                    item = states[i];
                    if (item != null && item.ConfigName == name)
                    {
                        return item;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// 过滤处理
        /// </summary>
        /// <param name="transition"></param>
        private void DoTransition(IStateMachineTransition transition)
        {
            var srcState = mCurState;
            if (srcState != null)
            {
                srcState.Exit(transition);
                // Requires the owner's context to be set, as StateMachine.Run does.
                Context.SendEvent(eEvent.StateMachine_OnExitState, srcState);
            }
            var dstState = GetState(transition.DstState);
            if (dstState != null)
            {
                dstState.Enter(transition);
                // Flagging the entry makes the next Update check the new state's transitions at
                // once.
                mWaitUpdate = true;
            }
            // Assigned even when no state matched; the enter event is still sent, then with null.
            mCurState = dstState;
            Context.SendEvent(eEvent.StateMachine_OnEnterState, dstState);
        }
        /// <summary>
        /// 刷新状态机
        /// </summary>
        /// <param name="deltaTime"></param>
        public void Update(float deltaTime)
        {
            // The state is ticked every frame, but transitions are looked up only on frames where
            // the flag is set.
            var curState = mCurState;
            if (curState != null)
            {
                curState.Update(deltaTime);
                if (mWaitUpdate)
                {
                    // Cleared before checking, so a flag raised by the switch below survives to
                    // the next frame.
                    mWaitUpdate = false;

                    // 状态过滤检查
                    // AnyState transitions take priority over those of the current state.
                    var trans = mAnyState != null ? mAnyState.CheckTransitions(curState.CurTime) : null;
                    if (trans == null)
                    {
                        trans = curState.CheckTransitions(curState.CurTime);
                    }
                    // 切换处理
                    if (trans != null)
                    {
                        var items = trans.Conditions;
                        if (items != null)
                        {
                            Condition item;
                            var count = items.Count;
                            for (int i = 0; i < count; ++i)
                            {
                                item = items[i];
                                if (item != null)
                                {
                                    // Each condition's parameter is reset before switching, so a
                                    // trigger used by this transition is not still set when the
                                    // next check runs.
                                    mOwner.ResetTrigger(item.CompareParameter);
                                }
                            }
                        }
                        DoTransition(trans);
                    }
                }
            }
        }
    }
}
