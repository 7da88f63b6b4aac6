/*
 * Root node that copies its single child's status on each tick.
 */
namespace ZenroNor
{
    public class BtEntry : BtSingleChild
    {
        protected override void OnUpdate(float deltaTime)
        {
            Status = UpdateChild0(deltaTime);
        }
    }
}
