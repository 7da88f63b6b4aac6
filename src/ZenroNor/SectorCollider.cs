/*
 * Horizontal sector or circle collider. Size.z is the radius and Size.x is the full opening angle
 * in degrees; any angle above 180 is treated as a full circle.
 */
using UnityEngine;

namespace ZenroNor
{
    public class SectorCollider : ColliderShape
    {

        public float Radius => Size.z;
        public float Angle => Size.x;
        public bool IsCircle => Size.x > 180;

        public SectorCollider()
        {
            Points = new Vector3[4];
            Segments = new Segment[4];
            Segments[0] = new Segment(0, 1);
            Segments[1] = new Segment(1, 2);
            Segments[2] = new Segment(2, 3);
            Segments[3] = new Segment(3, 0);
        }

        public override bool Contains(Vector3 point)
        {
            // The radius test uses full 3D distance and is strict, so a point exactly at Radius is
            // outside.
            if (Vector3.Distance(point, Center) < Radius)
            {
                if (IsCircle)
                {
                    return true;
                }
                else
                {
                    var offset = point - Center;
                    float right = Vector3.Dot(offset, Right);
                    float forward = Vector3.Dot(offset, Forward);
                    // This projects onto the local horizontal plane, so height does not affect the
                    // angle, which is then measured from the local forward axis.
                    offset.Set(right, 0, forward);
                    // The half-angle test is strict: with Angle 90, a point 44° off forward is
                    // inside and one at 45° is not.
                    return Vector3.Angle(Vector3.forward, offset) < Angle * 0.5f;
                }
            }
            return false;
        }

        public override bool IntersectSegment(Vector3 v1, Vector3 v2)
        {
            // Edge tests use only the plane through Points[0] with normal Up; Contains then
            // enforces the radius and angle.
            return SegmentAndPlaneIntersection(Points[0], Up, v1, v2);
        }

        protected override void OnUpdate()
        {
            float angle = Angle;
            float radius = Radius;

            if (IsCircle)
            {
                // A circle is represented by the corners of its bounding square, with sides of 2 ×
                // radius, for the corner-containment part of Intersect.
                Points[0] = Center - Right * radius - Forward * radius;
                Points[1] = Points[0] + Forward * radius * 2;
                Points[2] = Points[1] + Right * radius * 2;
                Points[3] = Points[0] + Right * radius * 2;
            }
            else
            {
                // A sector uses its apex, the two arc ends rotated half the angle each way about
                // Up, and the forward tip between them.
                Points[0] = Center;
                Points[1] = Center + Quaternion.AngleAxis(-angle * 0.5f, Up) * Forward * radius;
                Points[2] = Center + Forward * radius;
                Points[3] = Center + Quaternion.AngleAxis(angle * 0.5f, Up) * Forward * radius;
            }
        }

    }
}
