/*
 * Puts the home-scene hero straight into "idle2" when the view appears, by cross-fading the
 * model's Animator with zero duration; a missing model or Animator is skipped.
 */
using UnityEngine;
using IxneNo.Core;
using ZenroNor;

namespace DalleLio
{
    public class HomeSceneRoleView : BaseView
    {
        protected override void OnShow()
        {
            var model = this.GetVariable<Transform>("Model");
            if (model)
            {
                var animator = model.GetComponent<Animator>();
                if (animator)
                {
                    animator.CrossFade("idle2", 0);
                }
            }
        }
    }
}
