/*
 * Drives a role's state machine from role events. OnCreate takes a runtime machine named by the
 * role's data; enable and disable run and stop it, and each tick updates it. Move, skill, death
 * and revival events become machine parameters through SetParameter, which does nothing while no
 * machine is loaded. OnDestroy recycles the machine.
 */
using ZenroNor;

namespace IxneNo.Core
{
    /// <summary>
    /// 状态计算
    /// </summary>
    public class RoleStateMachine : RoleComponent
    {
        public ZenroNor.StateMachineState State { get; private set; }

        public ZenroNor.StateMachine Rsm { get; private set; }

        protected override void OnCreate ()
        {
            // Every later use checks Rsm for null, so a role without a machine still works.
            Rsm = DBManager.Instance.StateMachines.PopRuntime<ZenroNor.StateMachine>(Context.Data.Rsm);
        }

        protected override void OnEnable()
        {
           // 运行状态机
            if (Rsm != null)
            {
                 Rsm.Run(Context);
            }
        }

        protected override void OnDisable()
        {
           // 状态机停止运行
            if (Rsm != null)
            {
                Rsm.Stop();
            }
        }

        protected override void AddEventHandlers()
        {
            base.AddEventHandlers();

            AddEventHandler(eEvent.Role_OnStartSkillAction, OnStartSkillAction);
            AddEventHandler(eEvent.Role_OnFinishSkillAction, OnFinishSkillAction);
            AddEventHandler(eEvent.Role_OnStartMove, OnStartMove);
            AddEventHandler(eEvent.Role_OnStopMove, OnStopMove);
            AddEventHandler(eEvent.Role_OnDie, OnDie);
            AddEventHandler(eEvent.Role_OnRelive, OnRelive);
        }

        protected override void OnDestroy()
        {
            if (Rsm != null)
            {
                // Recycled and cleared so later handlers find no machine.
                Rsm.Recycle();
                Rsm = null;
            }

            base.OnDestroy();
        }

        public void SetParameter(eParameters id, object value)
        {
            if (Rsm != null)
            {
                Rsm.SetParameter(id, value);
            }
        }

        protected void OnStartMove(object args)
        {
            SetParameter(eParameters.SM_Move, true);
        }

        protected void OnStopMove(object args)
        {
            SetParameter(eParameters.SM_Move, false);
        }

        protected void OnStartSkillAction(object args)
        {
            ZenroNor.SkillAction action = args as ZenroNor.SkillAction;
            if (action != null)
            {
                // Finish is reset to false so a new action is not seen as already finished; args
                // that are not a SkillAction change nothing.
                SetParameter(eParameters.SM_FinishSkillAction, false);
                SetParameter(eParameters.SM_StartSkillAction, true);
                SetParameter(eParameters.SM_SkillActionIndex, action.RSMState);
            }
        }

        protected void OnFinishSkillAction(object args)
        {
            SetParameter(eParameters.SM_FinishSkillAction, true);
        }

        protected void OnDie(object args)
        {
            SetParameter(eParameters.SM_Dead, true);
        }

        protected void OnRelive(object args)
        {
            // A revived role is no longer dead, so the machine does not go straight back.
            SetParameter(eParameters.SM_Dead, false);
            if (Rsm != null)
            {
                Rsm.ForceToState("idle", 0);
            }
        }

        protected override void OnUpdate(float deltaTime)
        {
            if (Rsm != null)
            {
                Rsm.Update(deltaTime);
            }
        }
    }
}
