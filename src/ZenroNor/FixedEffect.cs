/*
 * Effect placed once at start, at the pose of the acting skill's owner or of the triggering
 * collider, and not moved afterwards. Other TriggerArgs leave the node's pose unchanged.
 */
using DalleLio;

namespace ZenroNor
{
    public class FixedEffect : BaseEffect
    {

        protected override void OnStart()
        {
            if (TriggerArgs is SkillAction)
            {
                var action = TriggerArgs as SkillAction;

                var owner = action.Owner.Owner;
                ViewNode.SetPosition(owner.Position);
                ViewNode.SetRotation(owner.Rotation);
            }
            else if (TriggerArgs is SkillCollider)
            {
                var collider = TriggerArgs as SkillCollider;
                ViewNode.SetPosition(collider.Position);
                ViewNode.SetRotation(collider.Rotation);
            }
        }
    }
}
