/*
 * Group that gives each player entering the scene its own spawner. On awake it listens for the
 * scene's player-enter event. For each player it picks the lowest free index, builds a spawner
 * from the Spawners data at that index, and spawns it.
 */
using IxneNo.Core;

namespace ZenroNor
{
    public class PlayerGroup : EntityGroup
    {
        protected override void OnAwake()
        {
            Scene.AddListener(eEvent.Scene_OnPlayerEnterScene, OnPlayerEnterScene);
        }

        protected PlayerSpawner CreateSpawner(int index)
        {
            var spawners = GetVariable<FastArray<DBObject>>("Spawners");
            if (spawners.Count > 0)
            {
                // Indexes past the data wrap around, e.g. index 5 with 3 entries uses entry 2;
                // with no entries the result is null and nothing spawns.
                index %= spawners.Count;
                return spawners[index].PopRuntime<PlayerSpawner>();
            }
            return null;
        }

        protected void OnPlayerEnterScene(object player)
        {
            // Null entries are removed first; the new index is the lowest one no live spawner
            // holds, so a freed spawn point is taken again.
            mSpawners.RemoveNullItems();
            var index = 0;
            for (int i = 0; i < mSpawners.Count; i++)
            {
                if (mSpawners[i].Index == index)
                {
                    index++;
                    // Setting i to -1 restarts the scan after each hit, so unsorted indexes work,
                    // e.g. held indexes 1, 0, 3 yield 2.
                    i = -1;
                }
            }
            PlayerSpawner spawner = CreateSpawner(index);
            if (spawner != null)
            {
                spawner.Init(this, index);
                spawner.SetCreator(0);
                // A player object that is not an IPlayer is passed as null.
                spawner.SetPlayer(player as IPlayer);
                mSpawners.Add(spawner);
                Scene.SpawnEntity(spawner);
            }
        }
    }
}
