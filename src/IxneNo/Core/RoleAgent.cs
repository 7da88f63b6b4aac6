/*
 * Runs a behavior tree for a spawned role. On create it takes a runtime copy from the spawner
 * creator's Behaviors and binds it to the role. It updates the tree each tick only while the role
 * is valid and alive, and recycles it on destroy.
 */
namespace IxneNo.Core
{
    public class RoleAgent : RoleComponent
    {
        private ZenroNor.BtNode mBehaviors;

        protected override void OnCreate()
        {
            // A role with no spawner, creator or behaviors gets no tree, and its update does
            // nothing.
            if (Context.Spawner != null)
            {
                var creator = Context.Spawner.Creator;
                if (creator != null)
                {
                    if (creator.Behaviors != null)
                    {
                        mBehaviors = creator.Behaviors.PopRuntime<ZenroNor.BtNode>();
                        if (mBehaviors != null)
                        {
                            mBehaviors.SetContext(Context);
                            mBehaviors.Reset();
                        }
                    }
                }
            }
        }

        protected override void OnDestroy ()
        {
            if (mBehaviors != null)
            {
                // Returned to its pool before base.OnDestroy runs.
                mBehaviors.Recycle();
                mBehaviors = null;
            }

            base.OnDestroy();
        }

        protected override void OnUpdate(float deltaTime)
        {
            if (Context.ValidAndAlive)
            {
                if (mBehaviors != null)
                {
                    mBehaviors.Update(deltaTime);
                }
            }
        }
    }
}
