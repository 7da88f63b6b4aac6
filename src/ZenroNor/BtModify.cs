/*
 * Decorator that runs its first child each tick, then rewrites the child's status according to the
 * ModifyType read at creation.
 */
namespace ZenroNor
{
    public class BtModify : BtSingleChild
    {
        protected eBtModifyType mModifyType = eBtModifyType.None;
        protected override void OnCreate()
        {
            mModifyType = GetVariable<eBtModifyType>("ModifyType");
        }
        protected override void OnUpdate(float deltaTime)
        {
            var status = UpdateChild0(deltaTime);
            // Any mode not listed, including None, passes the child's status through unchanged.
            switch (mModifyType)
            {
                case eBtModifyType.ReverseFailed:
                    if (status == eBtNodeStatus.Failed)
                    {
                        status = eBtNodeStatus.Successed;
                    }
                    break;
                case eBtModifyType.ReverseSuccessed:
                    if (status == eBtNodeStatus.Successed)
                    {
                        status = eBtNodeStatus.Failed;
                    }
                    break;
                // UntilSuccessed keeps reporting Running until the child succeeds. After a
                // failure, Reset returns the children to Inactive so the child starts over on the
                // next tick, and Status is then set back to Running below.
                case eBtModifyType.UntilSuccessed:
                    if (status != eBtNodeStatus.Successed)
                    {
                        if (status == eBtNodeStatus.Failed)
                        {
                            Reset();
                        }
                        status = eBtNodeStatus.Running;
                    }
                    break;
                // The fixed modes ignore the child's result, but the child is still updated first.
                case eBtModifyType.Running:
                    status = eBtNodeStatus.Running;
                    break;
                case eBtModifyType.Sucessed:
                    status = eBtNodeStatus.Successed;
                    break;

                case eBtModifyType.Failed:
                    status = eBtNodeStatus.Failed;
                    break;
            }
            Status = status;
        }
    }
}
