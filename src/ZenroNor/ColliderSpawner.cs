/*
 * Base for handlers that spawn skill colliders when a skill action fires. Run takes the attacker
 * and target from the SkillAction in TriggerArgs. CreateColliders works out the start and aim
 * points from the configured bones. Subclasses build colliders in OnCreateColliders and pass each
 * one to AddCollider, which hands it to the skill.
 */
using IxneNo.Core;
using UnityEngine;

namespace ZenroNor
{
    public abstract class ColliderSpawner : TriggerHandler
    {
        public eRoleBoneName StartBone { get; private set; }
        public eRoleBoneName TargetBone { get; private set; }
        protected DBObject mCollider { get; private set; }

        protected override void OnCreate()
        {
            base.OnCreate();
           
            StartBone = GetVariable<eRoleBoneName>("StartBone");
            TargetBone = GetVariable<eRoleBoneName>("TargetBone");
            mCollider = GetVariable<DBObject>("Collider");
        }

        /// <summary>
        /// A collider is tagged and started only when TriggerSource is a Skill; otherwise nothing
        /// is done with it.
        /// </summary>
        protected void AddCollider(SkillCollider collider)
        {
            var skill = TriggerSource as Skill;
            if (skill != null)
            {
                collider.TriggerSource = TriggerSource;
                collider.TriggerEvent = TriggerEvent;
                collider.TriggerArgs = TriggerArgs;
                skill.StartCollider(collider);
            }
        }

        public override void Run()
        {
            // Any other argument type does nothing.
            if (TriggerArgs is SkillAction)
            {
                var action = TriggerArgs as SkillAction;
                CreateColliders(action.Owner.Owner, action.Owner.Target.Reference);
            }
        }

        /// <summary>
        /// With no target, the aim point equals the start point. With TargetBone None, the aim is
        /// the target's position moved to the start height, e.g. start y 1.5 and a target at (4, 0,
        /// 2) aims at (4, 1.5, 2). Otherwise the aim is the target bone's position.
        /// </summary>
        protected void CreateColliders(RoleContext attacker, RoleContext target)
        {
            var startPosition = attacker.GetBonePosition(StartBone);
            var targetPosition = startPosition;
            if (target != null)
            {
                targetPosition = target.Position;
                if (TargetBone == eRoleBoneName.None)
                {
                    targetPosition.y = startPosition.y;
                }
                else
                {
                    targetPosition = target.GetBonePosition(TargetBone);
                }
            }
            OnCreateColliders(attacker, target, startPosition, targetPosition);
        }

        /// <summary>
        /// Does nothing here; each subclass decides how many colliders to build and where.
        /// </summary>
        protected virtual void OnCreateColliders(RoleContext attacker, RoleContext target, Vector3 startPosition, Vector3 targetPosition)
        {
        }
    }
}
