using UnityEngine;
using UnityEngine.Serialization;
using IxneNo.Core;

namespace ZenroNor
{
    /// <summary>
    /// Empty placeholder type.
    /// </summary>
    public class DBClass
    {
    }
}
