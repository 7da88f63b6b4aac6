/*
 * Runs children in order each tick and stops at the first one that is Running or Failed, taking
 * that status.
 */
namespace ZenroNor
{
    public class BtSequence : BtComposite
    {
        protected override void OnUpdate(float deltaTime)
        {
            int successed = 0;
            for (int i = 0; i < ChildCount; i++)
            {
                var status = GetChildAt(i).Update(deltaTime);
                if (status == eBtNodeStatus.Running)
                {
                    Status = eBtNodeStatus.Running;
                    break;
                }
                else if (status == eBtNodeStatus.Successed)
                {
                    successed++;
                }
                else if (status == eBtNodeStatus.Failed)
                {
                    Status = eBtNodeStatus.Failed;
                    break;
                }
            }

            // Success needs every child to have succeeded in this pass. Finished children return
            // their stored status, so earlier successes still count. With no children it succeeds
            // at once.
            if (successed == ChildCount)
            {
                Status = eBtNodeStatus.Successed;
            }
        }
    }
}
