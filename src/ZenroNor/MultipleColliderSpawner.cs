/*
 * Base for spawners that create several colliders. After the base bone and collider data, it reads
 * Count and a Range that subclasses use to spread them out.
 */
using System;
using IxneNo.Core;

namespace ZenroNor
{
    public abstract class MultipleColliderSpawner : ColliderSpawner
    {
        public int Count { get; private set; }
        public float Range { get; private set; }

        protected override void OnCreate()
        {
            base.OnCreate();

            Count = GetVariable<int>("Count");
            Range = GetVariable<float>("Range");
        }
    }
}
