/*
 * Base for a group of entity spawners on a scene. Camp and Position come from data at creation.
 * Init must then supply the scene and index before Start, because subclasses use Scene in their
 * hooks. OnAwake, OnStart and OnFinish run from Init, Start and Finish.
 */
using IxneNo.Core;
using UnityEngine;

namespace ZenroNor
{
    public abstract class EntityGroup : DBObjectRuntime
    {
        public int Index { get; private set; }
        public SceneContext Scene { get; private set; }
        public eCamp Camp { get; private set; }
        protected FastArray<EntitySpawner> mSpawners = new FastArray<EntitySpawner>(1);
        public Vector3 Position { get; private set; }

        protected virtual void OnAwake() { }
        protected virtual void OnStart() { }
        protected virtual void OnFinish() { }

        protected override void SuperCreate()
        {
            Camp = GetVariable<eCamp>("Camp");
            Position = GetVariable<Vector3>("Position");
        }

        public void Init(SceneContext scene, int index)
        {
            Index = index;
            Scene = scene;
            OnAwake();
        }

        public void Start()
        {
            OnStart();
        }

        public void Finish()
        {
            OnFinish();
            mSpawners.RemoveNullItems();
        }

        /// <summary>
        /// Counts the list entries as they are; NpcGroup overrides this to count only living ones.
        /// </summary>
        public virtual int GetRemainCount()
        {
            return mSpawners.Count;
        }

        public void RemoveSpawner(EntitySpawner spawner)
        {
            mSpawners.Remove(spawner);
        }
    }
}
