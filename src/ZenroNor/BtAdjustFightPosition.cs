/*
 * Behaviour-tree leaf that moves the role to a random point three units from its locked target, or
 * from itself when no target is locked. It succeeds once the move component reports arrival and
 * never fails.
 */
using IxneNo.Core;
using UnityEngine;

namespace ZenroNor
{
    public class BtAdjustFightPosition : BtRoleAction
    {
        Vector3 mTarget;

        protected override void OnStart()
        {
            base.OnStart();
            var target = Role.LockedTarget.Reference;
            if (target != null)
            {
                // A random yaw in degrees, applied to forward and scaled by 3, gives a point on a
                // radius-3 ring.
                mTarget = target.Position + Quaternion.Euler(0, GRandom.Next * 360, 0) * Vector3.forward * 3;
            }
            else
            {
                mTarget = Role.Position + Quaternion.Euler(0, GRandom.Next * 360, 0) * Vector3.forward * 3;
            }

            Role.MoveComponent.SetTarget(mTarget);
        }

        protected override void OnUpdate(float deltaTime)
        {
            if (Role.MoveComponent.Arrived)
            {
                Status = eBtNodeStatus.Successed;
            }
            else
            {
                Status = eBtNodeStatus.Running;
            }
        }
    }
}
