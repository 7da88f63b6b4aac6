/*
 * Leaf that succeeds once the summed tick times reach Duration.
 */
namespace ZenroNor
{
    public class BtWait : BtLeaf
    {
        private float mTimer = 0;
        private float mDuration = 0;
        protected override void OnCreate()
        {
            mDuration = GetVariable<float>("Duration");
        }

        protected override void OnStart()
        {
            mTimer = 0;
        }

        protected override void OnUpdate(float deltaTime)
        {
            mTimer += deltaTime;
            // Duration 1 with 0.4 ticks gives Running, Running, then Successed at 1.2; with a
            // non-negative delta, Duration 0 succeeds on the first tick.
            Status = mTimer < mDuration ? eBtNodeStatus.Running : eBtNodeStatus.Successed;
        }
    }
}
