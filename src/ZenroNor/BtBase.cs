/*
 * Defines the base behaviour-tree node. Children are built once from the "Children" data list at
 * creation, and SetContext pushes one shared agent context down the tree. Each tick goes through
 * Update, which runs OnStart on the first tick after a reset and OnUpdate while the node is
 * Running. Subclasses set Status inside OnUpdate. A node that reports Successed or Failed stops
 * updating until Reset puts it, and its children, back to Inactive.
 */
using IxneNo.Core;

namespace ZenroNor
{
    public abstract class BtNode : DBObjectRuntime
    { 
        protected virtual void OnReset() { }
        protected virtual void OnStart() { }
        protected virtual void OnUpdate(float deltaTime) { }
        protected BtNode GetChildAt(int i)
        {
            return mChildren[i];
        }

        ////////////////////////////////////////////BaseNode/////////////////////////////////////////////////
        public enum eBtNodeStatus
        {
            Inactive = 0,
            Running = 1,
            Successed = 2,
            Failed = 3,
        }

        private BtNode[] mChildren = null;
        /// <summary>
        /// Holds the first child for UpdateChild0, and stays null when there are no children.
        /// </summary>
        private BtNode mChild0 = null;
        public eBtNodeStatus Status { get; protected set; }
        public IAgentContext Context { get; protected set; }
        protected int ChildCount { get; private set; }

        /// <summary>
        /// Each child data object becomes a runtime node through PopRuntime in list order, which
        /// fixes the index GetChildAt uses.
        /// </summary>
        protected sealed override void SuperCreate()
        {
            base.SuperCreate();
            var children = GetVariable<FastArray<DBObject>>("Children");
            var count = children.Count;
            if (count > 0)
            {
                var array = new BtNode[count];
                for (int i = 0; i < count; i++)
                {
                    array[i] = children[i].PopRuntime<BtNode>();
                }
                mChild0 = array[0];
                mChildren = array;
            }
            else
            {
                mChildren = null;
            }
            ChildCount = count;
            Status = eBtNodeStatus.Inactive;
        }

        /// <summary>
        /// Recurses depth-first, so every node in the subtree ends up with the same context.
        /// </summary>
        public void SetContext(IAgentContext context)
        {
            Context = context;
            var count = ChildCount;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    mChildren[i].SetContext(context);
                }
            }
        }

        /// <summary>
        /// OnReset runs on every call, but Status and the children are reset only when this node
        /// had left Inactive.
        /// </summary>
        public void Reset()
        {
            OnReset();
            if (Status != eBtNodeStatus.Inactive)
            {
                Status = eBtNodeStatus.Inactive;
                for (int i = 0; i < ChildCount; i++)
                {
                    mChildren[i].Reset();
                }
            }
        }

        /// <summary>
        /// Once OnUpdate sets Successed or Failed, later calls return that stored status without
        /// running again until Reset.
        /// </summary>
        public eBtNodeStatus Update(float deltaTime)
        {
            if (Status == eBtNodeStatus.Inactive)
            {
                OnStart();
                Status = eBtNodeStatus.Running;
            }

            if (Status == eBtNodeStatus.Running)
            {
                OnUpdate(deltaTime);
            }
            return Status;
        }

        /// <summary>
        /// With no children this reports Successed, so a single-child node with nothing under it
        /// finishes at once.
        /// </summary>
        protected eBtNodeStatus UpdateChild0(float deltaTime)
        {
            if (mChild0 != null)
            {
                return mChild0.Update(deltaTime);
            }
            return eBtNodeStatus.Successed;
        }
    }

    public abstract class BtSingleChild : BtNode
    {
    }
    public abstract class BtComposite : BtNode
    {
    }
    public abstract class BtLeaf : BtNode
    {
    }
}
