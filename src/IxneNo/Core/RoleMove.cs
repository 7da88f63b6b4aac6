/*
 * Moves a role along a path of corners at the role's MoveSpeed and turns it toward the current
 * corner at a fixed rate. SetTarget and SetMovePath fill the path and call Start, which activates
 * the path. When the role was at rest, Start reports StartMove to the context. Stop clears the
 * path and reports StopMove once. Each update steps the position toward mCorner and moves on to
 * the next corner when it gets there. It then turns the role, and either stops once both position
 * and facing are done or raises Role_OnUpdateMove.
 */
using System.Collections.Generic;
using ZenroNor;
using PelbeRa;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

namespace IxneNo.Core
{
    public class RoleMove : RoleComponent, IRoleMove
    {
        private MovePath mPath = new MovePath();
        /// <summary>
        /// The corner now being walked to, copied out of the path by Start and by NextCorner.
        /// </summary>
        private Vector3 mCorner;
        /// <summary>
        /// Turn rate in degrees per second, set to 360 in OnCreate.
        /// </summary>
        private float mRotateSpeed;

        public bool Arrived { get; protected set; }

        public float GetTargetDistance(Vector3 fromPosition)
        {
            // When arrived, the distance is measured to the role itself. Otherwise the path
            // measures to its target.
            if (Arrived)
            {
                return Vector3.Distance(fromPosition, Context.Position);
            }
            return mPath.GetTargetDistance(fromPosition);
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            Arrived = true;
            mRotateSpeed = 360;
        }

        protected Quaternion GetRotation(Vector3 direction)
        {
            // Only the yaw survives, so the role turns in the horizontal plane even when a corner
            // is higher or lower.
            direction.Normalize();
            Vector3 eulerAngles = Quaternion.FromToRotation(Vector3.forward, direction).eulerAngles;
            eulerAngles.x = 0;
            eulerAngles.z = 0;
            return Quaternion.Euler(eulerAngles);
        }

        public void SetTarget(Vector3 target)
        {
            mPath.Clear();
            mPath.AddCorner(target);
            Start();
        }

        public void GetMovePath(List<PelbeRa.Vector3> corners)
        {
            if (mPath.Active)
            {
                // Corners are written only while the path is active, starting from the current
                // corner.
                mPath.GetCorners(corners, mPath.Current);
            }
        }

        public void SetMovePath(List<PelbeRa.Vector3> corners)
        {
            mPath.Clear();
            // A null list clears the path and does not call Start.
            if (corners != null)
            {
                foreach (PelbeRa.Vector3 corner in corners)
                {
                    mPath.AddCorner(corner);
                }
                Start();
            }
        }

        public void Start()
        {
            // An empty path is ignored.
            if (mPath.Length > 0)
            {
                mPath.SetActive();
                mPath.TryGetCorner(0, ref mCorner);

                // StartMove fires only when leaving the arrived state, so calling Start again
                // during a move just changes the corner.
                if (Arrived)
                {
                    Arrived = false;
                    Context.StartMove();
                }
            }
        }

        public void Stop()
        {
            mPath.Clear();
            // StopMove fires only once per move, because Arrived is checked first.
            if (!Arrived)
            {
                Arrived = true;
                Context.StopMove();
            }
        }

        protected override void OnUpdate(float deltaTime)
        {
            if (Arrived) return;
            if (mPath.Active)
            {
                RoleContext role = Context;
                Vector3 corner = mCorner;
                Vector3 position = role.Position;
                Quaternion angle = GetRotation(corner - position);
                // Distance allowed this frame: speed 4 with deltaTime 0.05 gives 0.2.
                float step = (float)Context.MoveSpeed * deltaTime;
                bool isArrived = true;
                // A corner closer than one step is snapped to. With step 0.2 and a corner 0.15
                // away, the role lands on it and takes the next corner. Only when no corner is
                // left does position count as done.
                if (Vector3.Distance(position, corner) < step)
                {
                    role.SetPosition(corner);
                    if (mPath.NextCorner(ref mCorner))
                    {
                        isArrived = false;
                    }
                }
                else
                {
                    role.SetPosition(Vector3.MoveTowards(position, corner, step));
                    isArrived = false;
                }
                Quaternion rotation = role.Rotation;
                // At 360 degrees per second and deltaTime 0.05, up to 18 degrees may be turned
                // this frame. With 90 degrees left, the blend factor is 18 / 90 = 0.2.
                float rotateStep = mRotateSpeed * deltaTime;
                float remainingAngle = Quaternion.Angle(rotation, angle);
                if (remainingAngle < rotateStep)
                {
                    role.SetRotation(angle);
                }
                else
                {
                    // The blend factor is the share of the remaining angle this frame may turn.
                    role.SetRotation(Quaternion.Lerp(rotation, angle, rotateStep / remainingAngle));
                    isArrived = false;
                }

                // Stops only when the last corner is reached and the facing has also finished
                // turning.
                if (isArrived)
                {
                    Stop();
                }
                else
                {
                    Context.SendEvent(eEvent.Role_OnUpdateMove, null);
                }
            }
            else
            {
                // A path that is not active while the role is still moving ends the move.
                Stop();
            }
        }
    }
}
