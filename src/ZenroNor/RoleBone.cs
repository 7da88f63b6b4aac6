/*
 * Bone entry whose Position is read from config on creation, zero when absent.
 */
using UnityEngine;

namespace ZenroNor
{
    public class RoleBone : DBObjectRuntime
    {
        public Vector3 Position;
        public Quaternion Rotation;

        protected override void OnCreate()
        {
            Position = GetVariable("Position", new Vector3());
        }
    }
}
