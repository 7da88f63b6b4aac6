/*
 * Drives a role model's Animator and reports its animation state per layer. Play requests made
 * before the model is loaded are stored and replayed on show. State and transition queries return
 * per-layer wrapper objects that are created once and then refreshed in place, so a result a
 * caller holds changes on the next query for that layer.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DalleLio
{
    public class RoleSceneView : BaseView
    {
        private Dictionary<int, RoleAniState> mAniStates = new Dictionary<int, RoleAniState>();
        private Dictionary<int, RoleAniTransition> mAniTransitions = new Dictionary<int, RoleAniTransition>();

        /// <summary>
        /// Only the latest request made without an Animator is kept; OnShow plays it with zero
        /// transition and then clears it.
        /// </summary>
        private string mAwakeState;
        private int mAwakeLayer;
        private Animator mAnimator;
        
        protected override void OnShow()
        {
            var model = this.GetVariable<Transform>("Model");
            if (model)
            {
                mAnimator = model.GetComponent<Animator>();
                if (!string.IsNullOrEmpty(mAwakeState))
                {
                    PlayAnimation(mAwakeState, mAwakeLayer, 0);
                    mAwakeState = null;
                }
            }
        }

        protected override void OnHide()
        {
            // Dropping the Animator makes later plays wait for the next show instead of driving
            // the old one.
            mAnimator = null;
            mAwakeState = null;
            base.OnHide();
        }

        public void PlayAnimation(string stateName, int layer, float transitionDuration)
        {
            if (mAnimator)
            {
                // CrossFade takes a duration normalized to the current clip, so seconds are
                // divided by the clip length: 0.2 over a 0.5 clip gives 0.4. The 0.001 floor keeps
                // a zero-length clip from causing division by zero.
                mAnimator.CrossFade(stateName, transitionDuration / Mathf.Max(0.001f, GetAnimationState(layer).Info.length), layer);
            }
            else
            {
                mAwakeState = stateName;
                mAwakeLayer = layer;
            }
        }

        public RoleAniTransition GetAnimationTransition(int layer)
        {
            RoleAniTransition aniTransition = null;
            if (mAnimator)
            {
                // Returns null when there is no Animator or when the layer is not transitioning.
                if (mAnimator.IsInTransition(layer))
                {
                    if (!mAniTransitions.TryGetValue(layer, out aniTransition))
                    {
                        aniTransition = new RoleAniTransition();
                        mAniTransitions.Add(layer, aniTransition);
                    }
                    aniTransition.Info = mAnimator.GetAnimatorTransitionInfo(layer);
                    aniTransition.Next = mAnimator.GetNextAnimatorStateInfo(layer);
                    return aniTransition;
                }
            }
            return aniTransition;
        }

        public RoleAniState GetAnimationState(int layer)
        {
            RoleAniState aniState = null;
            if (mAnimator)
            {
                if (!mAniStates.TryGetValue(layer, out aniState))
                {
                    aniState = new RoleAniState();
                    mAniStates.Add(layer, aniState);
                }
                aniState.Info = mAnimator.GetCurrentAnimatorStateInfo(layer);
            }
            return aniState;
        }
    }
}
