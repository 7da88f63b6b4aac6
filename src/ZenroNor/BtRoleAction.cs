/*
 * Base leaf exposing Context as Role, which is null when Context is not a RoleContext.
 */
using IxneNo.Core;

namespace ZenroNor
{
    public class BtRoleAction : BtLeaf
    {
        protected RoleContext Role => Context as RoleContext;
    }
}
