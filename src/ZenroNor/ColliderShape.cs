/*
 * Abstract oriented collision volume. SuperCreate reads Pivot and Size from config. Update
 * recomputes the local axes and Center from a world pose and has the subclass rebuild its corner
 * Points. Intersect combines point containment and edge crossings between two shapes. Segments
 * index into Points, so subclasses allocate both in their constructors and fill Points in
 * OnUpdate; until Update has run, Points hold zero vectors.
 */
using UnityEngine;

namespace ZenroNor
{
    public abstract class ColliderShape: DBObjectRuntime
    {
        public class Segment
        {
            public int Index1;
            public int Index2;
            public Segment(int index1, int index2)
            {
                Index1 = index1;
                Index2 = index2;
            }
        }

        //碰撞范围属性 

        private Vector3 mPivot;
        private Vector3 mSize;
        public Vector3 Pivot { get => mPivot; }
        public Vector3 Size { get => mSize; }

        public Vector3 Center;
        public Vector3 Forward;
        public Vector3 Right;
        public Vector3 Up; 

        public Vector3[] Points
        {
            get;
            protected set;
        }

        public Segment[] Segments
        {
            get;
            protected set;
        }


        private Vector3 mPosition;
        public Vector3 Position
        {
            get
            {
                return mPosition;
            }
        }

        private Quaternion mRotation;
        public Quaternion Rotation
        {
            get
            {
                return mRotation;
            }
        }

        // 技能创建（动态配置）
        protected override void SuperCreate()
        {
            base.SuperCreate();

            mPivot = this.GetVariable<Vector3>("Pivot", default(Vector3));
            mSize = this.GetVariable<Vector3>("Size", default(Vector3));
        }

        /// <summary>
        /// Checks the corners of each shape against the other, then the edges of each against the
        /// other's planes, and returns on the first hit.
        /// </summary>
        public bool Intersect(ColliderShape other)
        {
            //两两测试
            if (IntersectPoints(other.Points)) return true;
            if (other.IntersectPoints(Points)) return true;
            if (IntersectSegments(other.Points, other.Segments)) return true;
            return other.IntersectSegments(Points, Segments);
        }

        public abstract bool Contains(Vector3 point);

        //相交性测试
        public bool IntersectPoints(Vector3[] points)
        {
            for (int i = 0; i < points.Length; i++)
            {
                if (Contains(points[i])) { return true; }
            }
            return false;
        }

        public bool IntersectSegments(Vector3[] points, Segment[] segments)
        {
            for (int i = 0; i < segments.Length; i++)
            {
                if (IntersectSegment(points[segments[i].Index1], points[segments[i].Index2])) return true;
            }
            return false;
        }

        public abstract bool IntersectSegment(Vector3 v1, Vector3 v2);

        /// <summary>
        /// Intersects the segment v1→v2 with the plane through p with normal pNormal, then asks
        /// Contains whether the hit lies inside this shape, so the plane counts only where the
        /// shape bounds it. For example, a plane through the origin with normal up, v1 = (0,−1,0)
        /// and v2 = (0,1,0) give n1 = 2, n2 = 1 and t = 0.5, testing (0,0,0).
        /// </summary>
        public bool SegmentAndPlaneIntersection(Vector3 p, Vector3 pNormal, Vector3 v1, Vector3 v2)
        {
            // 空间线、面相交，求交点
            Vector3 dir = v2 - v1;// segment dirction vector

            //计算t
            Vector3 w = v1 - p;
            float n1 = Vector3.Dot(pNormal, dir);
            float n2 = -Vector3.Dot(pNormal, w);

            if (Mathf.Abs(n1) < 1e-06f)
            {
                // When the segment is parallel to the plane and lies in it, only v1 is tested; a
                // parallel segment outside the plane gives no hit.
                return n2 == 0 ? Contains(v1) : false;
            }

            float t = n2 / n1;
            // A t outside [0, 1] means the line meets the plane beyond the segment's ends.
            return (t >= 0 && t <= 1) ? Contains(v1 + dir * t) : false;
        }

        public void Update(Vector3 position, Quaternion rotation)
        {
            // Unity compares Vector3 and Quaternion approximately, so very small pose changes do
            // not trigger a rebuild.
            if (mPosition != position || mRotation != rotation)
            {
                mPosition = position;
                mRotation = rotation;

                Forward = Rotation * Vector3.forward;
                Right = Rotation * Vector3.right;
                Up = Rotation * Vector3.up;

                Center = Position + Rotation * Pivot;

                OnUpdate();
            }
        }

        protected abstract void OnUpdate();
    }
}
