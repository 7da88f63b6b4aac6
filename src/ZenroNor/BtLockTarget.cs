/*
 * Behaviour-tree leaf that chases the locked target until it is within FightDistance, then
 * succeeds. It fails if the target is missing or invalid, or if the role lacks a fight or move
 * component. Movement is stopped on success and when the target is lost.
 */
using IxneNo.Core;
using UnityEngine;

namespace ZenroNor
{
    public class BtLockTarget : BtRoleAction
    {
        protected override void OnUpdate(float deltaTime)
        {
            var host = Role;
            if (host.FightComponent == null || host.MoveComponent == null)
            {
                Status = eBtNodeStatus.Failed;
            }
            else
            {
                var target = host.LockedTarget.Reference;
                if (target != null && target.Valid)
                {
                    var targetPos = target.Position;
                    if (Vector3.Distance(host.Position, targetPos) > host.FightComponent.FightDistance)
                    {
                        // The move target is re-issued only when GetTargetDistance for the
                        // target's position exceeds 1, so a target that drifts by less keeps the
                        // existing move target.
                        if (host.MoveComponent.GetTargetDistance(targetPos) > 1)
                        {
                            host.MoveComponent.SetTarget(targetPos);
                        }
                        Status = eBtNodeStatus.Running;
                    }
                    else
                    {
                        Status = eBtNodeStatus.Successed;
                        host.MoveComponent.Stop();
                    }
                }
                else
                {
                    Status = eBtNodeStatus.Failed;
                    host.MoveComponent.Stop();
                }
            }
        }
    }
}
