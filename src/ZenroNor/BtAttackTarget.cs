/*
 * Behaviour-tree leaf that starts one attack and waits while the fight component reports
 * Attacking. It fails only when there is no fight component.
 */
using IxneNo.Core;

namespace ZenroNor
{
    public class BtAttackTarget : BtRoleAction
    {
        float mTimer;

        protected override void OnStart()
        {
            base.OnStart();
            mTimer = 0;
            if (Role.FightComponent != null)
            {
                if (!Role.FightComponent.TryAttack())
                {
                    // A refused attack presets the timer past the 10-second cap, so the first
                    // update reports success at once.
                    mTimer = 100;
                }
            }
        }

        protected override void OnUpdate(float deltaTime)
        {
            if (Role.FightComponent == null)
            {
                Status = eBtNodeStatus.Failed;
            }
            else
            {
                mTimer += deltaTime;
                // For the first 0.2 seconds Running is reported without consulting Attacking;
                // after 10 seconds success is forced.
                if (mTimer < 0.2f)
                {
                    // 尝试攻击
                    Status = eBtNodeStatus.Running;
                }
                else if (mTimer > 10)
                {
                    Status = eBtNodeStatus.Successed;
                }
                else
                    Status = (Role.FightComponent.Attacking ? eBtNodeStatus.Running : eBtNodeStatus.Successed);
            }
        }
    }
}
