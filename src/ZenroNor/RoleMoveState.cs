/*
 * Declares RoleMoveState as an RSMState with no members of its own.
 */
using IxneNo.Core;

namespace ZenroNor
{
    public class RoleMoveState : RSMState
    {
    }
}
