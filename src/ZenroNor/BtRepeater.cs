/*
 * Decorator that restarts its child after each success; this node itself keeps Running whatever
 * the child reports.
 */
namespace ZenroNor
{
    public class BtRepeater : BtSingleChild
    {
        protected override void OnUpdate(float deltaTime)
        {
            var status = UpdateChild0(deltaTime);
            if (status == eBtNodeStatus.Successed)
            {
                // Reset sets Status to Inactive, so Running is restored by hand after OnStart.
                Reset();
                OnStart();
                Status = eBtNodeStatus.Running;
            }
        }
    }
}
