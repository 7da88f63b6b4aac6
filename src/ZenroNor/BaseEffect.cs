/*
 * Base runtime for a visual effect. SuperCreate reads its asset, sound and duration from config.
 * Start binds the effect to a view node, records the node's time, runs the subclass OnStart and
 * then plays the sound. Start must come before Update or CheckComplete, because both read
 * ViewNode.
 */
using IxneNo.Core;
using DalleLio;

namespace ZenroNor
{
    public abstract class BaseEffect : DBObjectRuntime
    {
        public double StartTime { get; private set; }
        public float Duration { get; private set; }

        public UnityResourceData Asset { get; private set; }
        public UnityResourceData Sound { get; private set; }

        public ITriggerSource TriggerSource;
        public eTriggerEventName TriggerEvent;
        public object TriggerArgs;

        public NodeContext ViewNode { get; private set; }

        // 特效开始播放时
        protected virtual void OnStart() { }

        // 特效更新
        protected virtual void OnUpdate(float deltaTime) { }

        protected override void SuperCreate()
        {
            base.SuperCreate();
            Asset = new UnityResourceData(this.GetVariable<DBObject>("Asset", null));
            Sound = new UnityResourceData(this.GetVariable<DBObject>("Sound", null));
            Duration = this.GetVariable<float>("Duration", 0f);
        }

        public void Start(NodeContext node)
        {
            StartTime = node.Time;
            ViewNode = node;
            OnStart();
            GSound.PlaySceneSound(Sound.ResName, Sound.ResBundle);
        }

        public void Update(float deltaTime)
        {
            OnUpdate(deltaTime);
        }

        public virtual bool CheckComplete()
        {
            // The comparison is strict, so with the default Duration of 0 the effect completes on
            // the first check after the node's time advances.
            return ViewNode.Time - StartTime > Duration;
        }
    }
}
