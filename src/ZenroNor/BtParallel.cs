/*
 * Composite that updates every child each tick and finishes only when all of them have finished.
 */
namespace ZenroNor
{
    public class BtParallel : BtComposite
    {
        protected override void OnUpdate(float deltaTime)
        {
            int successed = 0, failed = 0;
            for (int i = 0; i < ChildCount; i++)
            {
                var status = GetChildAt(i).Update(deltaTime);
                if (status == eBtNodeStatus.Running)
                {
                    Status = eBtNodeStatus.Running;
                }
                else if (status == eBtNodeStatus.Successed)
                {
                    successed++;
                }
                else if (status == eBtNodeStatus.Failed)
                {
                    failed++;
                }
            }

            // Finished children keep returning their stored status, so they still count. Success
            // needs every child to succeed, and a single failure makes the node fail once the rest
            // are done. With no children it succeeds at once.
            if (successed + failed == ChildCount)
            {
                Status = failed == 0 ? eBtNodeStatus.Successed : eBtNodeStatus.Failed;
            }
        }
    }
}
