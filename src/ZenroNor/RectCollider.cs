/*
 * Flat rectangular collider lying in the local right–forward plane through Center, with four
 * corners and the four edges between them.
 */
using UnityEngine;

namespace ZenroNor
{
    public class RectCollider : ColliderShape
    {
        public RectCollider()
        {
            Points = new Vector3[4];
            Segments = new Segment[4];
            Segments[0] = new Segment(0, 1);
            Segments[1] = new Segment(1, 2);
            Segments[2] = new Segment(2, 3);
            Segments[3] = new Segment(3, 0);
        }

        protected override void OnUpdate()
        {
            // Corners run back-left, front-left, front-right, back-right around Center.
            Points[0] = Center - Right * Size.x / 2 - Forward * Size.z / 2;
            Points[1] = Points[0] + Forward * Size.z;
            Points[2] = Points[1] + Right * Size.x;
            Points[3] = Points[0] + Right * Size.x;
        }

        public override bool Contains(Vector3 point)
        {
            var offset = point - Center;
            float right = Vector3.Dot(offset, Right);
            float up = Vector3.Dot(offset, Up);
            float forward = Vector3.Dot(offset, Forward);

            if (right < -Size.x / 2) return false;
            if (right > Size.x / 2) return false;
            // Points within 0.005 above or below the plane count as inside, so a point on the
            // plane passes despite small float error.
            if (up < -0.005f) return false;
            if (up > 0.005f) return false;
            if (forward < -Size.z / 2) return false;
            if (forward > Size.z / 2) return false;
            return true;
        }

        public override bool IntersectSegment(Vector3 v1, Vector3 v2)
        {
            // A single plane test is used because the shape is flat; Contains then bounds the
            // crossing point.
            return SegmentAndPlaneIntersection(Points[0], Up, v1, v2);
        }
    }
}
