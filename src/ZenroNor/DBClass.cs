/*
 * Declares DBClass, a class with no members.
 */
using UnityEngine;
using IxneNo.Core;

namespace ZenroNor
{
    public class DBClass
    {
    }
}
