/*
 * Spawns exactly one collider along the start and aim points worked out by ColliderSpawner.
 */
using IxneNo.Core;
using UnityEngine;

namespace ZenroNor
{
    public class SingleColliderSpawner : ColliderSpawner
    {
        protected override void OnCreateColliders(RoleContext attacker, RoleContext target, Vector3 startPosition, Vector3 targetPosition)
        {
            var collider = mCollider.PopRuntime<SkillCollider>();
            collider.Attacker.Reset(attacker);
            collider.Target.Reset(target);
            collider.StartPosition = startPosition;
            collider.TargetPosition = targetPosition;
            // ChildIndex -1 sets it apart from the 0-based indexes that the multiple-collider
            // spawners assign.
            collider.ChildIndex = -1;
            AddCollider(collider);
        }
    }
}
