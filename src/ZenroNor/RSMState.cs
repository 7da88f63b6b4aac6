/*
 * Declares RSMState as a StateMachineState subclass with no members of its own.
 */
using IxneNo.Core;

namespace ZenroNor
{
    public class RSMState : StateMachineState
    {
    }
}
