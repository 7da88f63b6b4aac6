/*
 * Wraps a GameObject created in OnCreate and destroyed in OnRecycle, with at most one BaseView
 * tracked as View. Between those two calls the node's Update is registered in GContext.I's tick
 * list. SetActive drives both the GameObject's active state and the view's Show or Hide, so
 * visibility should go through it rather than through the GameObject. The single-argument parent
 * helpers reset the local transform, while the worldPositionStays overload does not.
 */
using System;
using IxneNo.Core;
using UnityEngine;

namespace DalleLio
{
    /// <summary>
    /// 场景或界面节点：持有一个GameObject，挂载一个视图组件(BaseView)，
    /// 激活时显示视图，失活时隐藏视图。节点随GContext每帧更新。
    /// </summary>
    public class NodeContext : BaseContext
    {
        protected GameObject mGameObject;
        protected Transform mTransform;

        public bool Active { get; private set; }
        public BaseView View { get; private set; }
        public Transform Transform => mTransform;

        protected override void OnCreate()
        {
            mGameObject = new GameObject(GetType().Name);
            // Created inactive, so nothing shows until SetActive(true).
            mGameObject.SetActive(false);
            mTransform = mGameObject.transform;
            // Registered here and removed only in OnRecycle, so a node that is never recycled
            // keeps ticking.
            GContext.I.AddTick(Update);
        }

        protected override void OnRecycle()
        {
            GContext.I.RemoveTick(Update);
            Active = false;
            View = null;
            // Object.Destroy takes effect at the end of the frame; the fields are cleared at once
            // so later transform calls on this node fail instead of reaching the dying object.
            UnityEngine.Object.Destroy(mGameObject);
            mGameObject = null;
            mTransform = null;
        }

        public T CreateView<T>() where T : BaseView, new()
        {
            return (T)CreateView(typeof(T));
        }

        public BaseView CreateView(Type type)
        {
            // A second call replaces the View reference; the earlier component is not removed
            // here.
            View = (BaseView)AddComponent(type);
            return View;
        }

        public void SetActive(bool active = true)
        {
            Active = active;
            mGameObject.SetActive(active);
            // Show or Hide runs after the GameObject's state changes and is skipped while no view
            // is attached.
            if (View != null)
            {
                if (active) View.Show();
                else View.Hide();
            }
        }

        public virtual void ResetTransform()
        {
            mTransform.localPosition = Vector3.zero;
            mTransform.localRotation = Quaternion.identity;
            mTransform.localScale = Vector3.one;
        }

        public void SetParent(Transform parent)
        {
            // False keeps local values relative to the new parent, then ResetTransform puts the
            // node at the parent's origin with no rotation and unit scale.
            mTransform.SetParent(parent, false);
            ResetTransform();
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            mTransform.SetParent(parent, worldPositionStays);
        }

        public void SetParent(NodeContext parent)
        {
            // A recycled parent has a null transform field, which moves this node to the scene
            // root.
            SetParent(parent.mTransform);
        }

        /// <summary>
        /// 把子物体(视图实例)挂到节点下，resetTransform 时归零其本地坐标、旋转和缩放
        /// </summary>
        public void AddChild(Transform child, bool resetTransform)
        {
            // The child keeps its local values under the new parent; resetTransform then forces
            // origin, no rotation and unit scale.
            child.SetParent(mTransform, false);
            if (resetTransform)
            {
                child.localPosition = Vector3.zero;
                child.localRotation = Quaternion.identity;
                child.localScale = Vector3.one;
            }
        }

        public int GetSiblingIndex() => mTransform.GetSiblingIndex();
        public void SetAsFirstSibling() => mTransform.SetAsFirstSibling();
        public void SetAsLastSibling() => mTransform.SetAsLastSibling();

        /// <summary>
        /// Position and rotation are set in world space, scale in local space.
        /// </summary>
        public void SetPosition(Vector3 position) => mTransform.position = position;
        public void SetRotation(Quaternion rotation) => mTransform.rotation = rotation;
        public void SetScale(Vector3 scale) => mTransform.localScale = scale;
    }
}
