/*
 * Declares a behaviour-tree role action with no members of its own.
 */
using IxneNo.Core;
using UnityEngine;

namespace ZenroNor
{
    public class BtSurroundTarget : BtRoleAction
    {
    }
}
