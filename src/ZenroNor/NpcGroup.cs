/*
 * Group that, when started, creates one spawner per entry in its Spawners data and asks the scene
 * to spawn each one. The remaining count is the number of spawners whose role is not dead.
 */
using IxneNo.Core;

namespace ZenroNor
{
    public class NpcGroup : EntityGroup
    {
        protected override void OnStart()
        {
            mSpawners.RemoveNullItems();

            var spawners = GetVariable<FastArray<DBObject>>("Spawners");
            var count = spawners.Count;
            if (count > 0)
            {
                EntitySpawner spawner;
                for (int i = 0; i < count; i++)
                {
                    spawner = spawners[i].PopRuntime<EntitySpawner>();
                    // The index is the list size at that moment, so with two spawners already held
                    // the next one gets 2.
                    spawner.Init(this, mSpawners.Count);
                    mSpawners.Add(spawner);
                    Scene.SpawnEntity(spawner);
                }
            }
        }

        public override int GetRemainCount()
        {
            var spawners = mSpawners;
            var count = spawners.Count;
            var num = 0;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    var spawner = spawners[i];
                    // Null slots and spawners with a dead role are skipped.
                    if (spawner != null && !spawner.RoleDead)
                    {
                        num++;
                    }
                }
            }
            return num;
        }
    }
}
