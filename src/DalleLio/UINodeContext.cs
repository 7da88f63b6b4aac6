/*
 * Node context for UI elements that makes sure the node has a RectTransform and can reset it to
 * fill its parent.
 */
using IxneNo.Core;
using UnityEngine;

namespace DalleLio
{
    public class UINodeContext : NodeContext
    {
        protected override void OnCreate()
        {
            base.OnCreate();
            mTransform = mGameObject.GetComponent<RectTransform>();
            if (mTransform == null)
            {
                mTransform = mGameObject.AddComponent<RectTransform>();
            }
        }

        public override void ResetTransform()
        {
            // The extra rt check uses Unity's object test, so a destroyed transform is skipped.
            if (mTransform is RectTransform rt && rt)
            {
                rt.localPosition = Vector3.zero;
                rt.localEulerAngles = Vector3.zero;
                rt.localScale = Vector3.one;
                // Anchors from 0 to 1 with zero offsets stretch the rect to cover the whole
                // parent.
                rt.anchorMin = Vector2.zero;
                rt.anchorMax = Vector2.one;
                rt.offsetMin = Vector2.zero;
                rt.offsetMax = Vector2.zero;
            }
        }
    }
}
