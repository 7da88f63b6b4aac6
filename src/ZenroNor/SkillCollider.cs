/*
 * Hit volumes that skills spawn: a base class tracks time, position, facing and per-target hit
 * cooldowns, and subclasses move the volume as melee swings, area spells or bullets. The owner
 * sets Attacker, Target, the start and target positions and the trigger data, then calls Start. It
 * then calls Update each frame until CheckComplete is true; subclasses hook OnStart, OnUpdate and
 * OnHitTarget. ProcessHitEvent lets the same target be hit again only after DamageInterval.
 * UpdateShape copies the current position and rotation into the configured shape.
 */
using IxneNo.Core;
using System.Collections.Generic;
using UnityEngine;

namespace ZenroNor
{
    public abstract class SkillCollider : DBObjectRuntime
    {
        public readonly CtxReference<RoleContext>   Attacker = new CtxReference<RoleContext>(null);
        public readonly CtxReference<RoleContext>   Target = new CtxReference<RoleContext>(null);

        public ColliderShape                        Shape { get; private set; }

        public bool                                 SingleTarget { get; private set; }

        // 现在碰撞是上一帧和这一帧成对出现的,因为编辑器中没有好的办法处理寻找链体头坐标点,服务器模拟到的则是一个空位
        // 这个变量是给子类用的特性,服务端的创建碰撞体的时候建议不要创建子弹,可以通过指令依据编辑器里面得到的数据进行创建
        public bool                                 WaitChecked { get; private set; }

        public float                                CurTime { get; private set; }
        public float                                DamageDelay { get; private set; }
        public float                                DamageInterval { get; private set; }

        public Vector3                              StartPosition;
        public Vector3                              TargetPosition;
        
        public Vector3                              Position;
        public Quaternion                           Rotation;

        public ITriggerSource                       TriggerSource;
        public eTriggerEventName                    TriggerEvent;
        public object                               TriggerArgs;

        public int                                  ChildIndex;

        public abstract bool CheckComplete();

        protected override void SuperCreate()
        {
            base.OnCreate();

            SingleTarget = GetVariable<bool>("SingleTarget");
            DamageDelay = GetVariable<float>("DamageDelay");
            // The default interval between repeated hits on one target is 0.1 seconds.
            DamageInterval = GetVariable("DamageInterval", 0.1f);

            Shape = GetDBObjectRuntimeVariable<ColliderShape>("Shape");
        }

        /// <summary>
        /// Holds the last hit time per target Gid, in this collider's CurTime; it is cleared on
        /// recycle, so a recycled collider starts with no marks.
        /// </summary>
        Dictionary<string, double> mHitMarks = new Dictionary<string, double>();

        protected override void OnRecycle()
        {
            mHitMarks.Clear();
        }

        protected virtual void OnStart() { }
        protected virtual void OnUpdate(float deltaTime) { }
        protected virtual void OnStop() { }

        public void Start() 
        {
            CurTime = 0;

            WaitChecked = false;

            Position = StartPosition;
            // Initial facing, from start toward target; subclasses usually overwrite it in OnStart.
            Rotation = Quaternion.FromToRotation(Vector3.forward, TargetPosition - StartPosition);

            OnStart(); 
        }
        public void Update(float deltaTime) 
        {
            CurTime += deltaTime;

            // Alternates on each update: true after the first, false after the second, and so on.
            WaitChecked = !WaitChecked;

            OnUpdate(deltaTime);
        }

        public void UpdateShape() 
        {
            if (Shape == null)
                return;

            Shape.Update(Position, Rotation);
        }

        public bool ProcessHitEvent(RoleContext target)
        {
            double hitTime = 0;
            // With an interval of 0.1, a target hit at CurTime 0.3 is refused at 0.35 and accepted
            // again at 0.4, since 0.4 - 0.3 is not below 0.1.
            if (mHitMarks.TryGetValue(target.Gid, out hitTime))
            {
                if (CurTime - hitTime < DamageInterval)
                {
                    return false;
                }
            }

            mHitMarks[target.Gid] = CurTime;

            OnHitTarget(target);

            return true;
        }

        public virtual bool CheckHitSingleTarget()
        {
            var target = Target.Reference;
            return target != null && target.Alive;
        }

        protected virtual void OnHitTarget(RoleContext target)
        {
        }
    }



    public class MeleeCollider : SkillCollider
    {
        public float DamageDuration { get; private set; }

        protected override void OnCreate()
        {
            base.OnCreate();

            DamageDuration = GetVariable<float>("DamageDuration");
        }

        protected override void OnStart()
        {
            // The melee volume follows the attacker's position and facing for its whole life, so
            // Attacker must reference a role from Start onward.
            Position = Attacker.Reference.Position;
            Rotation = Attacker.Reference.Rotation;
        }

        protected override void OnUpdate(float deltaTime)
        {
            Position = Attacker.Reference.Position;
            Rotation = Attacker.Reference.Rotation;
        }

        public override bool CheckComplete()
        {
            return CurTime > DamageDuration;
        }
    }



    public class MagicCollider : SkillCollider
    {
        public float DamageDuration { get; private set; }

        protected override void OnCreate()
        {
            base.OnCreate();

            DamageDuration = GetVariable<float>("DamageDuration");
        }

        protected override void OnStart()
        {
            // Faces the flattened start-to-target direction and stays still at the target point,
            // or at the start point when the source skill uses no lock mode.
            var dir = TargetPosition - StartPosition;
            dir.y = 0;

            Position = TargetPosition;
            Rotation = Quaternion.FromToRotation(Vector3.forward, dir);

            var skill = TriggerSource as Skill;
            if(skill != null)
            {
                if(skill.LockMode == eLockMode.None)
                {
                    Position = StartPosition;
                }
            }
        }

        public override bool CheckComplete()
        {
            return CurTime > DamageDuration;
        }
    }


    public abstract class BulletCollider : SkillCollider
    {
        public bool Penetrate { get; private set; } // 是否穿透
        public float StartSpeed { get; private set; }
        public float FinalSpeed { get; private set; }
        public float AccelerationTime { get; private set; } // 加速时长
        public float ExtremeRange { get; private set; } // 极限范围
        protected float mMoveSpeed;

        protected override void OnCreate()
        {
            base.OnCreate();

            Penetrate = GetVariable<bool>("Penetrate");
            StartSpeed = GetVariable<float>("StartSpeed");
            FinalSpeed = GetVariable<float>("FinalSpeed");
            ExtremeRange = GetVariable<float>("ExtremeRange");
            AccelerationTime = GetVariable<float>("AccelerationTime");
        }

        protected void Accelerate()
        {
            // Speed is interpolated only inside the acceleration window: with StartSpeed 2,
            // FinalSpeed 10 and AccelerationTime 1, CurTime 0.25 gives 4. Outside the window
            // mMoveSpeed is left as it is.
            if(CurTime < AccelerationTime)
            {
                mMoveSpeed = Mathf.Lerp(StartSpeed, FinalSpeed, CurTime / AccelerationTime);
            }
        }

        public override bool CheckHitSingleTarget() 
        {
            var target = Target.Reference;
            if (target != null && target.Alive)
            {
                // A single-target bullet counts as touching its target within 0.5 units of the
                // target's center bone.
                return Vector3.Distance(Position, target.GetBonePosition(eRoleBoneName.Center)) < 0.5f;
            }
            return false;
        }
    }

    // 直线弹道
    public class StraightBullet : BulletCollider
    {
        protected bool mStopped;
        protected Vector3 mVelocity;
        protected override void OnStart()
        {
            base.OnStart();

            mStopped = false;
            mMoveSpeed = StartSpeed;

            // Non-homing bullets fix their unit direction here; homing ones steer on each update
            // instead.
            if(!SingleTarget)
            {
                mVelocity = (TargetPosition - StartPosition).normalized;
            }
        }

        protected override void OnUpdate(float deltaTime)
        {
            base.OnUpdate(deltaTime);

            Accelerate();
            if(SingleTarget)
            {
                var target = Target.Reference;
                // A homing bullet whose target is gone or dead stops. Otherwise it moves at most
                // mMoveSpeed * deltaTime toward the center bone, never overshooting it.
                if(target == null || target.DeadOrInvalid)
                {
                    mStopped = true;
                }
                else
                {
                    Position = Vector3.MoveTowards(Position, target.GetBonePosition(eRoleBoneName.Center), mMoveSpeed * deltaTime);
                }
            }
            else
            {
                Rotation = Quaternion.FromToRotation(Vector3.forward, mVelocity);
                Position += mMoveSpeed * mVelocity * deltaTime;
            }
        }

        protected override void OnHitTarget(RoleContext target)
        {
            // A non-penetrating bullet stops at its first accepted hit; a penetrating one keeps
            // flying.
            if (!Penetrate)
            {
                mStopped = true;
            }
        }

        public override bool CheckComplete()
        {
            if (SingleTarget)
            {
                return mStopped;
            }
            else
            {
                // Homing bullets end only when stopped; straight ones also end after travelling
                // more than ExtremeRange from the start.
                return mStopped || Vector3.Distance(Position, StartPosition) > ExtremeRange;
            }
        }
    }

    // 贝塞尔曲线左右摆
    public class BezierBullet : BulletCollider
    {
        public float Angle { get; private set; }
        public float Intensity { get; private set; }

        protected Vector3 mOffset;
        protected float mDuration;
        protected override void OnCreate()
        {
            base.OnCreate();

            Angle = GetVariable<float>("Angle");
            Intensity = GetVariable<float>("Intensity");
        }

        protected override void OnStart()
        {
            base.OnStart();

            // The flight is flattened to the horizontal plane and stretched to exactly
            // ExtremeRange, and TargetPosition is moved to that end point.
            var direction = TargetPosition - StartPosition;
            direction.y = 0;
            direction.Normalize();
            direction *= ExtremeRange;

            TargetPosition = StartPosition + direction;

            if (ChildIndex > 0)
            {
                // Children after the first bend alternately: even indices turn the control point
                // by +Angle about the vertical axis and odd ones by -Angle, scaled by Intensity
                // from the start point.
                mOffset = StartPosition + (Quaternion.Euler(0, Angle * (ChildIndex % 2 == 0 ? 1 : -1), 0) * direction) * Intensity;
            }
            else
            {
                mOffset = Vector3.zero;
            }

            // Flight time is fixed from FinalSpeed alone, so range 20 at speed 10 takes 2 seconds;
            // the acceleration settings do not apply.
            mDuration = ExtremeRange / FinalSpeed;
        }
        protected override void OnUpdate(float deltaTime)
        {
            Vector3 newPosition = Position;

            // A quadratic Bezier over x and z only, so height stays as set at Start. At t 0.5 the
            // point is 0.25 start + 0.5 control + 0.25 target.
            float t = CurTime / mDuration;

            newPosition.x = (1 - t) * (1 - t) * StartPosition.x + 2 * t * (1 - t) * mOffset.x + t * t * TargetPosition.x;
            newPosition.z = (1 - t) * (1 - t) * StartPosition.z + 2 * t * (1 - t) * mOffset.z + t * t * TargetPosition.z;

            Rotation = Quaternion.FromToRotation(Vector3.forward, newPosition - Position);

            Position = newPosition;
        }
        public override bool CheckComplete()
        {
            return CurTime >= mDuration;
        }
    }

    // 正弦弹道
    public class SinBullet : BulletCollider
    {
        public float Amplitude { get; private set; }
        public float WaveLen { get; private set; }

        protected Vector3 mAxisZ;
        protected Vector3 mAxisY;

        protected float mMoveDistance;

        protected override void OnCreate()
        {
            base.OnCreate();

            Amplitude = GetVariable<float>("Amplitude");
            WaveLen = GetVariable<float>("WaveLen");
        }

        protected override void OnStart()
        {
            base.OnStart();

            mAxisZ = (TargetPosition - StartPosition).normalized;
            // Cross(forward, up) gives a horizontal side axis. Crossing that with forward gives
            // the perpendicular in the vertical plane of travel, which carries the wave.
            mAxisY = Vector3.Cross(Vector3.Cross(mAxisZ, Vector3.up).normalized, mAxisZ).normalized;

            mMoveSpeed = StartSpeed;
            mMoveDistance = 0;
        }

        protected override void OnUpdate(float deltaTime)
        {
            base.OnUpdate(deltaTime);

            Accelerate();

            mMoveDistance += mMoveSpeed * deltaTime;
            // Position is the distance along the axis plus a sine offset: with WaveLen 4, the
            // offset reaches full Amplitude after 1 unit and returns to zero after 2.
            Vector3 newPos = StartPosition + mMoveDistance * mAxisZ + Amplitude * Mathf.Sin(mMoveDistance * 2 * Mathf.PI / WaveLen) * mAxisY;

            Rotation = Quaternion.FromToRotation( Vector3.forward, newPos - Position);

            Position = newPos;
        }

        public override bool CheckComplete()
        {
            // Ends on distance travelled along the axis, not on time.
            return mMoveDistance > ExtremeRange;
        }
    }

    // 圆弧弹道
    public class ArcBullet : BulletCollider
    {
        public float Radian { get; private set; }

        private float mRadius;
        private float mAngle;
        private Vector3 mCenter;
        private Vector3 mAxisX;
        private Vector3 mAxisZ;

        protected override void OnCreate()
        {
            base.OnCreate();

            Radian = GetVariable<float>("Radian");
        }

        protected override void OnStart()
        {
            base.OnStart();
            
            mAxisZ = (TargetPosition - StartPosition).normalized;
            mAxisX = Vector3.Cross(mAxisZ, Vector3.up).normalized;

            // Chord length between start and target.
            var chord = (TargetPosition - StartPosition).magnitude;
            var halfAngle = Radian * 0.5f;
            var centerAngle = 90f - halfAngle;

            // Radian is in degrees. For chord 10 and Radian 60, the half angle is 30 and the
            // radius is 5 / sin 30 = 10. The center lies 60 degrees off the forward axis, rotated
            // about the side axis.
            mRadius = 0.5f * chord / Mathf.Sin(halfAngle * Mathf.Deg2Rad);
            mCenter = StartPosition + Quaternion.AngleAxis(-centerAngle, mAxisX) * mAxisZ * mRadius;

            // The axes are rebuilt around the center so that angle 0 is the start point and the
            // bullet sweeps the circle from there.
            mAxisZ = (StartPosition - mCenter).normalized;
            mAxisX = Vector3.Cross(mAxisZ, Vector3.up).normalized;

            mAngle = 0;
        }

        protected override void OnUpdate(float deltaTime)
        {
            Accelerate();

            // Arc length over radius gives the swept angle: speed 5 for 0.1 seconds on radius 10
            // adds 0.05 radians, about 2.9 degrees.
            mAngle += Mathf.Rad2Deg * mMoveSpeed * deltaTime / mRadius;
            var position = mCenter + Quaternion.AngleAxis(mAngle, mAxisX) * mAxisZ * mRadius;

            Rotation = Quaternion.FromToRotation(Vector3.forward, position - Position);
            Position = position;
        }
        public override bool CheckComplete()
        {
            // Ends once the swept angle exceeds the arc's full Radian.
            return mAngle > Radian;
        }
    }

    // 折射弹道
    public class RefractionCollider : SkillCollider
    {
        public int RefractionCount { get; private set; }

        public override bool CheckComplete()
        {
            // Always complete, so the owning skill's first update finishes and recycles it.
            return true;
        }
    }

    // 周围旋转弹道
    public class SurroundBullet : SkillCollider
    {
        public override bool CheckComplete()
        {
            // Completes on its first check, like RefractionCollider.
            return true;
        }
    }

    // 抛物线弹道
    public class ParabolaBullet : SkillCollider
    {
        public float TopY { get; private set; }
        public float Gravity { get; private set; }

        protected float mMinY;
        protected Vector3 mAxisZ;
        protected Vector3 mAxisY;
        protected override void OnCreate()
        {
            base.OnCreate();

            TopY = GetVariable<float>("TopY");
            Gravity = GetVariable<float>("Gravity");
        }

        protected override void OnStart()
        {
            base.OnStart();

            // Gravity must be negative for these square roots, and each root is a rise or fall
            // time. The launch speed carries the bullet TopY above the higher of the two ends, and
            // the horizontal offset is divided by the total flight time. With Gravity -10, TopY 5
            // and level ends, rise and fall each take 1 second, the launch speed is 10, and the
            // offset is covered in 2 seconds.
            var h = TargetPosition.y - StartPosition.y;
            mAxisZ = TargetPosition - StartPosition;
            mAxisZ.y = 0;

            if(h > 0)
            {
                float v = Mathf.Sqrt(-2 * (TopY + h) / Gravity);
                float y = Mathf.Sqrt(-2 * TopY / Gravity);
                mAxisY = -Vector3.up * Gravity * v;
                mAxisZ = mAxisZ / (v + y);
            }
            else
            {
                float y = Mathf.Sqrt(-2 * TopY / Gravity);
                mAxisY = -Vector3.up * Gravity * y;
                mAxisZ /= y + Mathf.Sqrt(-2 * (TopY - h) / Gravity);
            }

            // The bullet keeps falling past the target and ends only when it is 10 units below the
            // lower end.
            mMinY = Mathf.Min(TargetPosition.y, StartPosition.y) - 10f;
        }
        protected override void OnUpdate(float deltaTime)
        {
            // Velocity is integrated before position, so the vertical speed drops by Gravity *
            // deltaTime on each update before the move.
            mAxisY += Vector3.up * Gravity * deltaTime;
            Vector3 position = Position + (mAxisZ + mAxisY) * deltaTime;

            Rotation = Quaternion.FromToRotation(Vector3.forward, position - Position);
            Position = position;
        }
        public override bool CheckComplete()
        {
            return Position.y < mMinY;
        }
    }
}
