/*
 * Skin config turned into runtime data on creation: the asset reference, a scale defaulting to 1,
 * a collider popped from its nested record, and the bone list.
 */
using IxneNo.Core;

namespace ZenroNor
{
    public class RoleSkin : DBObjectRuntime
    {
        public float Scale { get; private set; }
        public UnityResourceData Asset { get; private set; }
        public ColliderShape Collider { get; private set; }

        public FastArray<RoleBone> Bones { get; private set; }
        public RoleSkin() : base()
        {
            // Allocated here so that FillFastDBArray has a list to fill.
            Bones = new FastArray<RoleBone>(1);
        }
        protected override void OnCreate()
        {
            base.OnCreate();

            Asset = new UnityResourceData(GetVariable<DBObject>("Asset"));
            Scale = GetVariable("Scale", 1.0f);
            Collider = GetDBObjectRuntimeVariable<ColliderShape>("Collider");
            FillFastDBArray("Bones", Bones);
        }
    }
}
