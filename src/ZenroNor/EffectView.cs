/*
 * View driving the BaseEffect in Data: it starts the effect on show, updates it each frame and
 * recycles the node once CheckComplete returns true.
 */
using IxneNo.Core;
using DalleLio;

namespace ZenroNor
{
    public class EffectView : BaseView
    {
        BaseEffect mEffect;

        protected override void OnShow()
        {
            mEffect = Data as BaseEffect;
            mEffect.Start(Node);
        }
        protected override void OnUpdate(float deltaTime)
        {
            mEffect.Update(deltaTime);
            if (mEffect.CheckComplete())
            {
                Node.Recycle();
            }
        }
    }
}
