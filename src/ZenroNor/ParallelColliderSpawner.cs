/*
 * Spawns Count colliders spread sideways across Range, at right angles to the line from the start
 * point to the aim point. StartParallel and EndParallel choose whether the start and end points
 * get the offset.
 */
using System;
using IxneNo.Core;
using UnityEngine;

namespace ZenroNor
{
    public class ParallelColliderSpawner : MultipleColliderSpawner
    {
        public bool StartParallel { get; private set; }
        public bool EndParallel { get; private set; }

        protected override void OnCreate()
        {
            base.OnCreate();

            StartParallel = GetVariable<bool>("StartParallel");
            EndParallel = GetVariable<bool>("EndParallel");
        }

        /// <summary>
        /// Offsets are lateral distances. Example: Range 4, Count 3 gives offsets -2, 0, 2 along
        /// right. Count 1 gives the single offset 0.
        /// </summary>
        protected override void OnCreateColliders(RoleContext attacker, RoleContext target, Vector3 startPosition, Vector3 targetPosition)
        {
            var firstOffset = Count > 1 ? -Range * 0.5f : 0f;
            var delta = Count > 1 ? Range / (Count - 1) : 0f;
            var forward = (targetPosition - startPosition).normalized;
            // Crossing with up gives a horizontal side direction. When start and aim lie on one
            // vertical line or coincide, this is zero and every offset collapses to 0.
            var right = Vector3.Cross(forward, Vector3.up).normalized;
            // A Count of 0 or less spawns nothing.
            for (int i = 0; i < Count; i++)
            {
                var offset = right * (firstOffset + delta * i);
                var collider = mCollider.PopRuntime<SkillCollider>();
                collider.Attacker.Reset(attacker);
                collider.Target.Reset(target);
                // With both flags off, every collider shares one path and differs only by
                // ChildIndex.
                collider.StartPosition = StartParallel ? startPosition + offset : startPosition;
                collider.TargetPosition = EndParallel ? targetPosition + offset : targetPosition;
                collider.ChildIndex = i;
                AddCollider(collider);
            }
        }
    }
}
