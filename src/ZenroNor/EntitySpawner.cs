/*
 * Spawn point read from config and placed inside an EntityGroup. Init sets its world position,
 * index and camp from the group, SetCreator picks one configured creator, and OnRoleDie marks the
 * spawned role dead. Recycling detaches the spawner from its group and recycles the creator.
 */
using IxneNo.Core;
using UnityEngine;

namespace ZenroNor
{
    public abstract class EntitySpawner : DBObjectRuntime
    {
        public int Index { get; private set; }
        public bool RoleDead { get; private set; } = false;
        public EntityCreator Creator { get; private set; }
        public EntityGroup Group { get; private set;}
        public eCamp Camp { get; private set; }

        public Vector3 Position { get; private set; }
        public Quaternion Rotation { get; private set; }

        protected override void SuperCreate()
        {
            // Rotation comes from Euler angles in degrees, zero when absent.
            Rotation = Quaternion.Euler(GetVariable("Rotation", new Vector3()));
        }
        protected override void OnRecycle()
        {
            if (Group != null)
            {
                Group.RemoveSpawner(this);
                Group = null;
            }
            if (Creator != null)
            {
                Creator.Recycle();
                Creator = null;
            }
        }
        public void Init(EntityGroup group, int index)
        {
            // The config offset is added to the group position and the height is flattened: group
            // (10,5,2) plus offset (1,3,1) gives (11,0,3).
            var position = group.Position + GetVariable("Position", new Vector3());
            position.y = 0;

            Index = index;
            Group = group;
            Camp = group.Camp;
            Position = position;

            // Reset so that a reused spawner starts with a living role.
            RoleDead = false;
        }

        public void SetCreator(int index)
        {
            var creators = GetVariable<FastArray<DBObject>>("Creators");
            if (creators != null && creators.Count > 0)
            {
                // The index wraps: with 3 creators, index 7 picks creator 1. The index should be
                // non-negative, because % keeps the sign.
                Creator = creators[index % creators.Count].PopRuntime<EntityCreator>();
            }
        }

        public void OnRoleDie()
        {
            RoleDead = true;
        }
    }
    /// <summary>
    /// 玩家刷怪点
    /// </summary>
    public class PlayerSpawner : EntitySpawner, IPlayerSpawner
    {
        IPlayer mPlayer;

        public IPlayer GetPlayer() { return mPlayer; }

        public void SetPlayer(IPlayer player) { mPlayer = player; }
    }
    /// <summary>
    /// 怪物刷怪点
    /// </summary>
    public class MonsterSpawner : EntitySpawner
    {
    }
}
