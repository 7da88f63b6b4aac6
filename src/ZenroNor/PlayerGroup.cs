using IxneNo.Core;

namespace ZenroNor
{
    public class PlayerGroup : EntityGroup
    {
        protected override void OnAwake()
        {
            Scene.AddListener(eEvent.Scene_OnPlayerEnterScene, OnPlayerEnterScene);
        }

        /// <summary>
        /// Spawn points are reused cyclically. Example: with 3 points, the fourth player gets point
        /// 0.
        /// </summary>
        protected PlayerSpawner CreateSpawner(int index)
        {
            var spawners = GetVariable<FastArray<DBObject>>("Spawners");
            if (spawners.Count > 0)
            {
                index %= spawners.Count;
                return spawners[index].PopRuntime<PlayerSpawner>();
            }
            return null;
        }

        protected void OnPlayerEnterScene(object player)
        {
            // Null entries are removed first so the count, used as the new index, reflects only
            // live spawners.
            mSpawners.RemoveNullItems();
            var index = mSpawners.Count;
            PlayerSpawner spawner = CreateSpawner(index);
            if (spawner != null)
            {
                spawner.Init(this, index);
                spawner.SetCreator(0);
                spawner.SetPlayer(player as IPlayer);
                mSpawners.Add(spawner);
                Scene.SpawnEntity(spawner);
            }
        }
    }
}
