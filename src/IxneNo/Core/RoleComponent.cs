/*
 * Role components enable automatically and see their owner as RoleContext.
 */
namespace IxneNo.Core
{
    public class RoleComponent : BaseComponent
    {
        public override bool AutoEnable { get { return true; } }

        public RoleContext Context { get { return GetContext<RoleContext>(); } }
    }
}
