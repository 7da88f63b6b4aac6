/*
 * Spawns one collider per living role in another camp, up to Count, each aimed at that role's own
 * position rather than at the computed aim point.
 */
using IxneNo.Core;
using UnityEngine;

namespace ZenroNor
{
    public class LockColliderSpawner : MultipleColliderSpawner
    {
        protected override void OnCreateColliders(RoleContext attacker, RoleContext target, Vector3 startPosition, Vector3 targetPosition)
        {
            if (!attacker.ValidAndAlive)
            {
                return;
            }

            var roles = attacker.GetSceneRoles();
            int roleCount = roles.Count;
            if (roleCount <= 0)
            {
                return;
            }

            // A Count of 0 or less still allows one collider.
            var count = Mathf.Max(Count, 1);
            int spawn = 0;
            for (int i = 0; i < roleCount; i++)
            {
                var role = roles[i];
                // Roles are taken in scene-list order, so with Count 2 the first two valid enemies
                // in that list are hit.
                if (role == null || !role.ValidAndAlive || role.Camp == attacker.Camp)
                {
                    continue;
                }

                var collider = mCollider.PopRuntime<SkillCollider>();
                collider.Attacker.Reset(attacker);
                collider.Target.Reset(role);
                collider.StartPosition = startPosition;
                collider.TargetPosition = role.Position;
                // ChildIndex counts only spawned colliders, so skipped roles leave no gaps.
                collider.ChildIndex = spawn;
                AddCollider(collider);
                if (++spawn == count)
                {
                    break;
                }
            }
        }
    }
}
