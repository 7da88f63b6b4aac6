/*
 * Declares RoleSkillActionState as an RSMState with no members of its own.
 */
using IxneNo.Core;

namespace ZenroNor
{
    public class RoleSkillActionState : RSMState
    {
    }
}
