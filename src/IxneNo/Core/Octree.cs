/*
 * Builds a cubic tree over a bounding box for spatial lookups. The root spans 2^maxLevel unit
 * cells per axis, and each node splits into eight half-size children that are built on first
 * access. AddObject places an object in the deepest node whose bounds contain both its Min and
 * Max, and moves it when that node changes. Searches walk only built nodes that overlap the query
 * and report every object stored there. The root is a cube sized by the widest extent, so it can
 * reach past BoundsMax on shorter axes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace IxneNo.Core
{
    /// <summary>
    /// 八叉树（可用于空间碰撞检测）
    /// </summary>
    public class Octree
    {
        /// <summary>
        /// Incremented by every node's InitBounds, so it counts the root plus each group of eight
        /// children that has been built.
        /// </summary>
        public int NodeCount = 0;
        /// <summary>
        /// 边界单位长度
        /// </summary>
        public float UnitSize { get; private set; }
        /// <summary>
        /// 边界最小位置
        /// </summary>
        public Vector3 BoundsMin { get; private set; }
        /// <summary>
        /// 边界最大位置
        /// </summary>
        public Vector3 BoundsMax { get; private set; }

        /// <summary>
        /// 节点
        /// </summary>
        private OctreeNode mRoot;

        public static Octree Create(Vector3 vMin, Vector3 vMax, byte maxLevel)
        {
            var node = new Octree();
            // The side of the smallest cell: a box 100 wide at its widest axis with maxLevel 3
            // gives 100 / 8 = 12.5.
            node.UnitSize = Mathf.Max(vMax.x - vMin.x, vMax.y - vMin.y, vMax.z - vMin.z) / (1 << maxLevel);
            node.BoundsMin = vMin;
            node.BoundsMax = vMax;

            node.NodeCount = 0;
            // The root has level maxLevel and spans 1 << maxLevel cells, which covers the widest
            // extent of the box.
            node.mRoot = OctreeNode.Create(node, 0, 0, 0, maxLevel);
            return node;
        }

        /// <summary>
        /// 添加跟踪对象
        /// </summary>
        public void AddObject(OctreeObject o)
        {
            // Because the search starts from the root, an object that does not fit inside the root
            // stays attached to the root.
            var node = mRoot;
            // 尝试定位
            node.Location(o, ref node);

            // An object whose node is unchanged is left in place, so calling AddObject again after
            // moving the object is how its placement is refreshed.
            if (node != o.Node)
            {
                if (o.Node != null)
                {
                    o.Node.RemoveObject(o);
                }
                node.AddObject(o);
            }
        }
        /// <summary>
        /// 绘制八叉树边界
        /// </summary>
        public void DrawBounds()
        {
            mRoot.DrawBounds();
        }

        /// <summary>
        /// 搜索指定范围内的对象，通过selector回调
        /// </summary>
        public void SearchObjects(Vector3 vMin, Vector3 vMax, Action<OctreeObject> selector)
        {
            mRoot.SearchObjects(vMin, vMax, selector);
        }
        /// <summary>
        /// 搜索指定范围内的对象，通过selector回调
        /// </summary>
        public void SearchObjects(Vector3 v, Action<OctreeObject> selector)
        {
            mRoot.SearchObjects(v, selector);
        }
    }

    /// <summary>
    /// 跟踪的对象
    /// </summary>
    public class OctreeObject
    {
        /// <summary>
        /// 最小位置
        /// </summary>
        public Vector3 Min;
        /// <summary>
        /// 最大位置
        /// </summary>
        public Vector3 Max;

        /// <summary>
        /// 属于哪个节点
        /// </summary>
        public OctreeNode Node;
    }

    /// <summary>
    /// 节点信息
    /// </summary>
    public class OctreeNode
    {
        /// <summary>
        /// 当前属于哪个八叉树
        /// </summary>
        public Octree Owner { get; private set; }
        /// <summary>
        /// 节点索引信息
        /// </summary>
        public ushort X { get; private set; }
        /// <summary>
        /// 节点索引信息
        /// </summary>
        public ushort Y { get; private set; }
        /// <summary>
        /// 节点索引信息
        /// </summary>
        public ushort Z { get; private set; }
        /// <summary>
        /// 节点等级信息
        /// </summary>
        public byte Level { get; private set; }
        /// <summary>
        /// 判断是否有子节点
        /// </summary>
        public bool HasChildren => Level > 0;

        private Vector3 mBoundsMin;
        private Vector3 mBoundsMax;
        /// <summary>
        /// Objects stored at this level only; children keep their own lists.
        /// </summary>
        private List<OctreeObject> mObjects = new List<OctreeObject>();
        // 缓存结构，Children长度 = （0,0,0），（1,0,0），（0,0,1），（1,0,1），（0,1,0），（1,1,0），（0,1,1），（1,1,1）
        public static int[] DIRECTION_X = new int[] { 0, 1, 0, 1, 0, 1, 0, 1 };
        /// <summary>
        /// Together the three arrays map a child index to offsets as bit 0 → x, bit 1 → z, bit 2 →
        /// y.
        /// </summary>
        public static int[] DIRECTION_Y = new int[] { 0, 0, 0, 0, 1, 1, 1, 1 };
        public static int[] DIRECTION_Z = new int[] { 0, 0, 1, 1, 0, 0, 1, 1 };

        /// <summary>
        /// Null until GetChild first needs a child; leaf nodes at Level 0 never get children.
        /// </summary>
        private OctreeNode[] mChildren;

        public static OctreeNode Create(Octree owner, ushort x, ushort y, ushort z, byte level)
        {
            var node = new OctreeNode();
            node.X = x;
            node.Y = y;
            node.Z = z;
            node.Level = level;
            node.Owner = owner;
            // The size in cells is 1 << level, so level 3 spans 8 cells.
            node.InitBounds(1 << level);
            return node;
        }
        private void InitBounds(float size)
        {
            var unit = Owner.UnitSize;
            // Bounds come from the cell index times UnitSize, so Owner.UnitSize and BoundsMin must
            // be set before any node is created, as Octree.Create does.
            mBoundsMin = Owner.BoundsMin + new Vector3(X * unit, Y * unit, Z * unit);
            mBoundsMax = mBoundsMin + new Vector3(size * unit, size * unit, size * unit);
            // 节点数增加
            Owner.NodeCount++;
        }

        /// <summary>
        /// 判断包含（o.Min到o.Max）的最小相交节点
        /// </summary>
        public void Location(OctreeObject o, ref OctreeNode node)
        {
            // Both corners must lie inside, with faces inclusive, for this node or one of its
            // children to be chosen.
            if (Contains(o.Min) && Contains(o.Max))
            {
                node = this;
                if (HasChildren)
                {
                    // 进一步深入判断子节点
                    for (int i = 0; i < DIRECTION_X.Length; i++)
                    {
                        // Every child is tried, and each match overwrites node, so when an object
                        // lies on a face shared by two children the later index wins. Calling
                        // GetChild here builds children on demand, which raises NodeCount even if
                        // nothing is stored in them.
                        GetChild(i).Location(o, ref node);
                    }
                }
            }
        }
        /// <summary>
        /// 判断是否包含点v
        /// </summary>
        public bool Contains(Vector3 v)
        {
            return v.x >= mBoundsMin.x && v.x <= mBoundsMax.x &&
                v.y >= mBoundsMin.y && v.y <= mBoundsMax.y &&
                v.z >= mBoundsMin.z && v.z <= mBoundsMax.z;
        }

        /// <summary>
        /// 创建八个子节点
        /// </summary>
        private void CreateChildren()
        {
            if (HasChildren)
            {
                var level = (byte)(Level - 1);
                // Children span half of this node's cells: at level 3 with X = 0, children sit at
                // X = 0 and X = 4, each 4 cells wide.
                var size = 1 << level;

                var children = new OctreeNode[8];
                for (int i = 0; i < DIRECTION_X.Length; i++)
                {
                    var node = new OctreeNode();
                    node.X = (ushort)(X + DIRECTION_X[i] * size);
                    node.Y = (ushort)(Y + DIRECTION_Y[i] * size);
                    node.Z = (ushort)(Z + DIRECTION_Z[i] * size);
                    node.Level = level;
                    node.Owner = Owner;
                    node.InitBounds(size);
                    children[i] = node;
                }
                mChildren = children;
            }
        }
        /// <summary>
        /// 获取指定索引的节点
        /// </summary>
        public OctreeNode GetChild(int index)
        {
            if (HasChildren)
            {
                if (mChildren == null)
                {
                    CreateChildren();
                }
                // index must be 0 through 7; other values throw IndexOutOfRangeException.
                return mChildren[index];
            }
            // Leaf nodes return null.
            return null;
        }

        /// <summary>
        /// 添加跟踪对象
        /// </summary>
        public void AddObject(OctreeObject o)
        {
            // Sets the back-reference that Octree.AddObject compares against to detect moves.
            o.Node = this;
            mObjects.Add(o);
        }
        /// <summary>
        /// 移除跟踪对象
        /// </summary>
        public void RemoveObject(OctreeObject o)
        {
            // Clears the back-reference; List.Remove does nothing if the object is not in this
            // node.
            o.Node = null;
            mObjects.Remove(o);
        }
        /// <summary>
        /// 搜索该节点内的对象，通过selector回调
        /// </summary>
        public void SearchObjects(Vector3 vMin, Vector3 vMax, Action<OctreeObject> selector)
        {
            // Every node whose bounds overlap the search box is visited, including nodes the box
            // only partly covers or sticks out of.
            if (vMin.x <= mBoundsMax.x && vMax.x >= mBoundsMin.x &&
                vMin.y <= mBoundsMax.y && vMax.y >= mBoundsMin.y &&
                vMin.z <= mBoundsMax.z && vMax.z >= mBoundsMin.z)
            {
                // Objects are reported by node, not by testing their own Min and Max, so the
                // selector receives candidates that may lie outside the box.
                if (mObjects.Count > 0)
                {
                    foreach (var item in mObjects)
                    {
                        selector.Invoke(item);
                    }
                }
                // Only children that have been built are searched. A node with null mChildren has
                // no objects below it, because Location builds the children along every path it
                // descends.
                if (mChildren != null)
                {
                    for (int i = 0; i < DIRECTION_X.Length; i++)
                    {
                        mChildren[i].SearchObjects(vMin, vMax, selector);
                    }
                }
            }
        }

        public override string ToString()
        {
            // Prints the cell index and the level, for example (0,4,0,2).
            return string.Format("({0},{1},{2},{3})", X, Y, Z, Level);
        }

        public void SearchObjects(Vector3 v, Action<OctreeObject> selector)
        {
            // Bounds are inclusive, so a point on a shared face is searched in every node that
            // touches it.
            if (Contains(v))
            {
                if (mObjects.Count > 0)
                {
                    foreach (var item in mObjects)
                    {
                        selector.Invoke(item);
                    }
                }
                if (mChildren != null)
                {
                    for (int i = 0; i < DIRECTION_X.Length; i++)
                    {
                        mChildren[i].SearchObjects(v, selector);
                    }
                }
            }
        }

        /// <summary>
        /// 绘制边界线
        /// </summary>
        public void DrawBounds()
        {
        }
    }
}
