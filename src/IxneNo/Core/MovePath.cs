/*
 * Stores a growing list of path points and a cursor over them. AddCorner appends points and reuses
 * the array after Clear. SetActive puts the cursor at index 0, and NextCorner advances the cursor
 * before reading, so the first NextCorner returns point 1. The path counts as active while the
 * cursor is within 0..Length-1.
 */
using System.Collections.Generic;
using UnityEngine;

namespace IxneNo.Core
{
    public class MovePath
    {
        /// <summary>
        /// 判断路径是否激活
        /// </summary>
        public bool Active => Current > -1 && Current < Length;
        /// <summary>
        /// 点个数
        /// </summary>
        public int Length { get; private set; }
        /// <summary>
        /// 当前点索引
        /// </summary>
        public int Current { get; private set; }
        /// <summary>
        /// Capacity can exceed Length; entries past Length are stale points from an earlier path.
        /// </summary>
        private Vector3[] mCorners;

        /// <summary>
        /// 获取下一个点
        /// </summary>
        public bool NextCorner(ref Vector3 corner)
        {
            // Advancing past the last point leaves Current equal to Length, which makes Active
            // false.
            if (++Current < Length)
            {
                corner = mCorners[Current];
                return true;
            }
            return false;
        }
        /// <summary>
        /// 激活
        /// </summary>
        public void SetActive()
        {
            Current = 0;
        }
        /// <summary>
        /// 清除
        /// </summary>
        public void Clear()
        {
            // The array is kept, so later AddCorner calls overwrite it without reallocating.
            Current = -1;
            Length = 0;
        }
        /// <summary>
        /// 尝试获取指定点
        /// </summary>
        public bool TryGetCorner(int index, ref Vector3 v)
        {
            if (index > -1 && index < Length)
            {
                v = mCorners[index];
                return true;
            }
            return false;
        }
        /// <summary>
        /// 获取终点到position的距离
        /// </summary>
        public float GetTargetDistance(Vector3 position)
        {
            if (Length > 0)
            {
                // The straight-line distance to the last point only, not the remaining length
                // along the path; 0 for an empty path.
                return Vector3.Distance(position, mCorners[Length - 1]);
            }
            return 0;
        }
        /// <summary>
        /// 添加点
        /// </summary>
        public void AddCorner(PelbeRa.Vector3 v)
        {
            AddCorner(v.x, v.y, v.z);
        }
        /// <summary>
        /// 添加点
        /// </summary>
        public void AddCorner(Vector3 v)
        {
            AddCorner(v.x, v.y, v.z);
        }
        /// <summary>
        /// 添加点
        /// </summary>
        public void AddCorner(float x, float y, float z)
        {
            // Grows to Length + 5: from null to 5, then 10, so a resize happens every fifth point.
            if (mCorners == null || mCorners.Length < Length + 1)
            {
                // Growing copies the existing points into the larger array.
                System.Array.Resize(ref mCorners, Length + 5);
            }
            // Set writes into the array slot in place, which works because array elements are
            // variables.
            mCorners[Length].Set(x, y, z);
            Length++;
        }

        /// <summary>
        /// 复制
        /// </summary>
        public void Copy(MovePath other)
        {
            Clear();
            if (other != null)
            {
                for (int i = 0; i < other.Length; i++)
                {
                    AddCorner(other.mCorners[i]);
                }
            }
        }
        /// <summary>
        /// Appends points from offset to the end, converted to PelbeRa.Vector3. An offset at or
        /// beyond Length adds nothing, and the list is not cleared first.
        /// </summary>
        public void GetCorners(List<PelbeRa.Vector3> list, int offset)
        {
            for (int i = offset; i < Length; i++)
            {
                var v = new PelbeRa.Vector3();
                v.x = mCorners[i].x;
                v.y = mCorners[i].y;
                v.z = mCorners[i].z;
                list.Add(v);
            }
        }
    }
}
