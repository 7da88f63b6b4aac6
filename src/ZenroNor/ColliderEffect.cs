/*
 * Effect that tracks a SkillCollider passed as TriggerArgs, copies its position and rotation onto
 * the view node each frame, and finishes when the collider reference is gone.
 */
using IxneNo.Core;
using DalleLio;

namespace ZenroNor
{
    // 依附碰撞体
    public class ColliderEffect : BaseEffect
    {
        private CtxReference<SkillCollider> mCollider = new CtxReference<SkillCollider>(null);

        protected override void OnStart()
        {
            mCollider.Reset(TriggerArgs as SkillCollider);
            // Syncs the pose immediately so the node is placed before the first frame update.
            OnUpdate(0);
        }

        protected override void OnUpdate(float deltaTime)
        {
            var collider = mCollider.Reference;
            if (collider != null)
            {
                ViewNode.SetPosition(collider.Position);
                ViewNode.SetRotation(collider.Rotation);
            }
        }

        public override bool CheckComplete()
        {
            var collider = mCollider.Reference;

            // 子弹特效、如果不消失，就一直存在
            if (collider is BulletCollider)
            {
                if (ViewNode.Time - StartTime > 10)
                {
                    return true;
                }
            }

            return collider == null;
        }
    }
}
