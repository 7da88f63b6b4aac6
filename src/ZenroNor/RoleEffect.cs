/*
 * Effect placed at the acting skill owner's position and rotation when triggered by a SkillAction;
 * other triggers leave its pose unchanged.
 */
using DalleLio;

namespace ZenroNor
{

    public class RoleEffect : BaseEffect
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
        }
    }
}
