/*
 * Multiple-collider spawner that declares a RotateSpeed property and adds no collider logic of its
 * own.
 */
using IxneNo.Core;

namespace ZenroNor
{
    public class SurroundColliderSpawner : MultipleColliderSpawner
    {
        public float RotateSpeed { get; private set; }
    }
}
