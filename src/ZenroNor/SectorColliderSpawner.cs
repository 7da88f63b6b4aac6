using IxneNo.Core;
using UnityEngine;

namespace ZenroNor
{
    public class SectorColliderSpawner : MultipleColliderSpawner
    {
        protected override void OnCreateColliders(RoleContext attacker, RoleContext target, Vector3 startPosition, Vector3 targetPosition)
        {
            // Angles run from -Range/2 to +Range/2. Above 350 degrees the step is Range/Count so
            // the last shot does not overlap the first. Example: Range 360, Count 4 gives 90
            // degree steps; Range 90, Count 3 gives -45, 0, 45. Count 1 shoots straight ahead.
            float firstAngle = Count > 1 ? -Range * 0.5f : 0f;
            float delta = Count > 1 ? Range / (Range > 350 ? Count : Count - 1) : 0f;
            Vector3 forward = (targetPosition - startPosition).normalized;
            // Rotation axis is perpendicular to forward within the vertical plane, so the fan
            // spreads sideways when forward is horizontal.
            Vector3 nor = Vector3.Cross(Vector3.Cross(forward, Vector3.up), forward);
            var dis = Vector3.Distance(targetPosition, startPosition);
            for (int i = 0; i < Count; i++)
            {
                var collider = mCollider.PopRuntime<SkillCollider>();
                collider.Attacker.Reset(attacker);
                collider.Target.Reset(target);
                collider.StartPosition = startPosition;
                collider.TargetPosition = startPosition + Quaternion.AngleAxis(firstAngle + i * delta, nor) * forward * dis;
                collider.ChildIndex = i;
                AddCollider(collider);
            }
        }
    }
}
