/*
 * Oriented box collider whose eight corners and twelve edges come from Center, Size and the local
 * axes, with containment tested in local coordinates.
 */
using UnityEngine;

namespace ZenroNor
{
    public class CuboidCollider : ColliderShape
    {
        public CuboidCollider()
        {
            // Corners 0–3 form the bottom face and 4–7 the top, each face ordered back-left,
            // front-left, front-right, back-right. Segments 0–3 and 4–7 are those rings, and 8–11
            // are the vertical edges.
            Points = new Vector3[8];
            Segments = new Segment[12];
            Segments[0] = new Segment(0, 1);
            Segments[1] = new Segment(1, 2);
            Segments[2] = new Segment(2, 3);
            Segments[3] = new Segment(3, 0);
            Segments[4] = new Segment(4, 5);
            Segments[5] = new Segment(5, 6);
            Segments[6] = new Segment(6, 7);
            Segments[7] = new Segment(7, 4);
            Segments[8] = new Segment(0, 4);
            Segments[9] = new Segment(1, 5);
            Segments[10] = new Segment(2, 6);
            Segments[11] = new Segment(3, 7);
        }

        public override bool IntersectSegment(Vector3 v1, Vector3 v2)
        {
            // The six faces are paired planes. Points[0] and Points[1] carry the back and front
            // faces along Forward, Points[0] and Points[2] the left and right faces along Right,
            // and Points[0] and Points[4] the bottom and top faces along Up.
            if (SegmentAndPlaneIntersection(Points[0], Forward, v1, v2)) return true;
            if (SegmentAndPlaneIntersection(Points[1], Forward, v1, v2)) return true;

            if (SegmentAndPlaneIntersection(Points[0], Right, v1, v2)) return true;
            if (SegmentAndPlaneIntersection(Points[2], Right, v1, v2)) return true;

            if (SegmentAndPlaneIntersection(Points[0], Up, v1, v2)) return true;
            return SegmentAndPlaneIntersection(Points[4], Up, v1, v2);
        }

        protected override void OnUpdate()
        {
            // Corner 0 is Center minus half of each extent; the other corners are reached by
            // adding whole extents along the axes.
            Points[0] = Center - Right * Size.x / 2 - Up * Size.y / 2 - Forward * Size.z / 2;
            Points[1] = Points[0] + Forward * Size.z;
            Points[2] = Points[1] + Right * Size.x;
            Points[3] = Points[0] + Right * Size.x;
            Points[4] = Points[0] + Up * Size.y;
            Points[5] = Points[4] + Forward * Size.z;
            Points[6] = Points[5] + Right * Size.x;
            Points[7] = Points[4] + Right * Size.x;
        }

        public override bool Contains(Vector3 point)
        {
            var offset = point - Center;
            float right = Vector3.Dot(offset, Right);
            float up = Vector3.Dot(offset, Up);
            float forward = Vector3.Dot(offset, Forward);

            // Boundaries are inclusive: for Size (2, 2, 2), a point 1 unit to the right is inside
            // and one 1.01 units to the right is outside.
            if (right < -Size.x / 2) return false;
            if (right > Size.x / 2) return false;
            if (up < -Size.y / 2) return false;
            if (up > Size.y / 2) return false;
            if (forward < -Size.z / 2) return false;
            if (forward > Size.z / 2) return false;
            return true;
        }
    }
}
