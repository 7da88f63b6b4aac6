/*
 * Trigger handler that spawns a configured effect. OnCreate resolves the effect config from
 * EffectId. Each Run pops a BaseEffect runtime and copies the trigger source, event and args onto
 * it. It then builds a view node with an EffectView carrying the effect, loads the effect's asset
 * and activates the node.
 */
using IxneNo.Core;
using DalleLio;

namespace ZenroNor
{
    // 生成特效
    public class EffectSpawner : TriggerHandler
    {
        DBObject mEffect;

        protected override void OnCreate()
        {
            base.OnCreate();
            mEffect = Singleton<DBManager>.Instance.Effects.FindItem(this.GetVariable<string>("EffectId", null));
        }
        public override void Run()
        {
            // Nothing is spawned when EffectId matched no effect or when no runtime was popped.
            if (mEffect != null)
            {
                var effect = mEffect.PopRuntime<BaseEffect>();
                if (effect != null)
                {
                    effect.TriggerSource = TriggerSource;
                    effect.TriggerEvent = TriggerEvent;
                    effect.TriggerArgs = TriggerArgs;

                    var viewNode = IxneNo.Core.BaseContext.Create<NodeContext>(null);
                    var viewNodeView = viewNode.CreateView<EffectView>();
                    viewNodeView.Data = effect;
                    viewNode.View.SetResource(effect.Asset.ResName, effect.Asset.ResBundle);

                    viewNode.SetActive(true);
                }
            }
        }
    }
}
