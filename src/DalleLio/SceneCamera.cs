/*
 * Defines the scene camera interface and a third-person combat camera that orbits a role. Input
 * adjusts a target yaw, pitch and distance. Update eases the current values toward those targets,
 * aims at a point one unit above the role and computes the camera pose. LateUpdate then writes
 * that pose to the assigned camera transform. Reset reads the tuning values and defaults from the
 * object's variables, and it also runs on create.
 */
using UnityEngine;
using IxneNo.Core;

namespace DalleLio
{
    public abstract class SceneCamera : ZenroNor.DBObjectRuntime
	{
		public abstract void Reset();
        public abstract void SetCamera(Transform camera);
		public abstract void SetPerson(RoleContext person);
		public abstract void Update(float deltaTime);
		public abstract void LateUpdate(float deltaTime);
	}

	/// <summary>
	/// 战斗摄像机
	/// </summary>
    public class CombatSceneCamera : SceneCamera
    {
        /// <summary>
        /// Holds an orbit pose. Only pitch and distance are clamped; yaw is unbounded and can grow
        /// past 360.
        /// </summary>
        private class CameraState
        {
            public float Yaw;       //水平
            public float Pitch;     //垂直
            public float Distance;  //距离

            public void Reset(float yaw, float pitch, float distance)
            {
                Yaw = yaw;
                Pitch = pitch;
                Distance = distance;
            }

            public void AddYaw(float delta)
            {
                Yaw += delta;
            }

            public void AddPitch(float delta, float minValue, float maxValue)
            {
                Pitch = Mathf.Clamp(Pitch + delta, minValue, maxValue);
            }

            public void AddDistance(float delta, float minValue, float maxValue)
            {
                Distance = Mathf.Clamp(Distance + delta, minValue, maxValue);
            }
        }

        //参数
        private float mYawSpeed;
        private float mPitchSpeed;
        private float mZoomSpeed;
        /// <summary>
        /// These defaults are copied by Reset into both the current and the target state, so the
        /// camera starts settled.
        /// </summary>
        private float mDefaultYaw;
        private float mDefaultPitch;
        private float mDefaultDistance;
        private float mMinDistance;
        private float mMaxDistance;
        private float mMinPitch;
        private float mMaxPitch;

        //当前状态
        private CameraState mCurrentState = new CameraState();
        //目标状态
        private CameraState mTargetState = new CameraState();
        //瞄准目标位置
        private Vector3 mLookTarget = new Vector3();
        //瞄准位置偏移
        private Vector3 mLookOffset = new Vector3();
        //摄像机位置
        private Vector3 mCameraPosition = new Vector3();
        //摄像机方向
        private Quaternion mCameraRotation = new Quaternion();

        private RoleContext mPerson;
        private Transform mCamera;

        public float MaxPitch { get { return mMaxPitch; } }
        public float MinPitch { get { return mMinPitch; } }
        public float MaxDistance { get { return mMaxDistance; } }
        public float MinDistance { get { return mMinDistance; } }
        /// <summary>
        /// These return the target state, not the smoothed current one, so they change immediately
        /// when input moves them.
        /// </summary>
        public float Yaw { get { return mTargetState.Yaw; } }
        public float Pitch { get { return mTargetState.Pitch; } }
        public float Distance { get { return mTargetState.Distance; } }

        protected override void OnCreate()
        {
            base.OnCreate();
            Reset();
        }

        public override void Reset()
        {
            mYawSpeed = this.GetVariable("YawSpeed", 0.0f);
            mPitchSpeed = this.GetVariable("PitchSpeed", 0.0f);
            mZoomSpeed = this.GetVariable("ZoomSpeed", 0.0f);
            mDefaultYaw = this.GetVariable("Yaw", 0.0f);
            mDefaultPitch = this.GetVariable("Pitch", 0.0f);
            mDefaultDistance = this.GetVariable("Distance", 0.0f);
            mMinDistance = this.GetVariable("MinDistance", 0.0f);
            mMaxDistance = this.GetVariable("MaxDistance", 0.0f);
            mMinPitch = this.GetVariable("MinPitch", 0.0f);
            mMaxPitch = this.GetVariable("MaxPitch", 0.0f);
            mCurrentState.Reset(mDefaultYaw, mDefaultPitch, mDefaultDistance);
            mTargetState.Reset(mDefaultYaw, mDefaultPitch, mDefaultDistance);
            // Until a role is set, the camera aims at the origin; once a role is set, the look
            // point is one unit above it.
            mLookOffset.Set(0, 1, 0);
            mLookTarget.Set(0, 0, 0);
        }

        public override void SetCamera(Transform camera)
        {
            if (camera != mCamera)
            {
                mCamera = camera;
            }
        }

        public override void SetPerson(RoleContext person)
        {
            if (person != mPerson)
            {
                mPerson = person;
            }
        }
        
        public void AddPitch(float delta)
		{
            // Pitch is clamped to MinPitch..MaxPitch, so if both read as 0 the pitch stays at 0.
            mTargetState.AddPitch(delta, mMinPitch, mMaxPitch);
		}

		public void AddYaw(float delta)
		{
            mTargetState.AddYaw(delta);
        }

		public void AddDistance(float delta)
		{
            mTargetState.AddDistance(delta, mMinDistance, mMaxDistance);
		}
		
        public override void Update(float deltaTime)
        {
            var curState = mCurrentState;
            var tarState = mTargetState;
            if (mPerson != null)
            {
                mLookTarget = mPerson.Position + mLookOffset;
            }
            // Lerp with t = speed × deltaTime closes that fraction of the remaining gap each
            // frame. Speed 5 at deltaTime 0.02 gives t 0.1, so a 90° yaw gap shrinks to 81°. Lerp
            // clamps t to 1, so a large product snaps to the target, and a speed of 0 never moves.
            curState.Yaw = Mathf.Lerp(curState.Yaw, tarState.Yaw, mYawSpeed * deltaTime);
            curState.Pitch = Mathf.Lerp(curState.Pitch, tarState.Pitch, mPitchSpeed * deltaTime);
            curState.Distance = Mathf.Lerp(curState.Distance, tarState.Distance, mZoomSpeed * deltaTime);

            mCameraRotation = Quaternion.Euler(curState.Pitch, curState.Yaw, 0);
            // Vector3.back rotated by the pose points from the target to the camera. With pitch
            // 30, yaw 0 and distance 10, the camera sits at the target plus (0, 5, −8.66) and
            // looks down at it.
            mCameraPosition = mLookTarget + (mCameraRotation * Vector3.back).normalized * curState.Distance;
        }

		public override void LateUpdate(float deltaTime)
        {
            // Nothing moves until a camera transform has been set; until then, the pose is still
            // computed each update.
            if (mCamera)
            {
                mCamera.position = mCameraPosition;
                mCamera.rotation = mCameraRotation;
            }
		}
    }
}
