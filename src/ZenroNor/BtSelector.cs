/*
 * Tries children in order each tick and stops at the first one that does not fail. The node fails
 * only when every child fails, or when it has no children.
 */
namespace ZenroNor
{
    public class BtSelector : BtComposite
    {
        protected override void OnUpdate(float deltaTime)
        {
            Status = eBtNodeStatus.Failed;
            for (int i = 0; i < ChildCount; i++)
            {
                Status = GetChildAt(i).Update(deltaTime);
                if (Status != eBtNodeStatus.Failed)
                {
                    break;
                }
            }
        }
    }
}
