/*
 * Shows short floating text notices and runs their lifetime from the per-frame update. UINotice
 * takes its string from Data on show, then steps through FadeIn, Stay and FadeOut on an
 * accumulating timer, moving only during FadeIn and recycling its node at the end. UISmallNotice
 * keeps that timeline but pins the view to a corner and moves slower. UIHScrollNotice replaces the
 * timeline with a leftward scroll of the text and recycles once the text has travelled far enough.
 */
using IxneNo.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DalleLio
{
    public class UINotice : UIBase
    {
        protected enum eStatus
        {
            None,
            FadeIn,
            Stay,
            FadeOut,
        }

        protected float mSpeed;
        protected float mTimer;
        protected eStatus mStatus = eStatus.None;
        protected Text mContentText;

        protected override void OnShow()
        {
            base.OnShow();
            // Only a string Data fills the label; any other Data leaves mContentText as it was,
            // and subclasses test it before use.
            string content = Data as string;
            if(content != null)
            {
                mContentText = GetVariable<Text>("lbContent");
                if(mContentText)
                {
                    mContentText.text = content;
                }
            }
            // Reset on every show so a recycled node starts its timeline again; subclasses
            // overwrite mSpeed after calling this.
            mSpeed = 300;
            mTimer = 0;
            mStatus = eStatus.FadeIn;
        }

        /// <summary>
        /// FadeIn lasts until mTimer passes 1 s (about 300 units of rise at the default speed), and
        /// Stay and FadeOut until it passes 0.5 s each, so a notice lives a little over 2 s; Move
        /// still runs on the frame FadeIn ends.
        /// </summary>
        protected override void OnUpdate(float deltaTime)
        {
            mTimer += deltaTime;
            if (mStatus == eStatus.FadeIn)
            {
                if (mTimer > 1)
                {
                    mTimer = 0;
                    mStatus = eStatus.Stay;
                }
                Move(deltaTime);
            }
            else if (mStatus == eStatus.Stay)
            {
                if (mTimer > 0.5f)
                {
                    mTimer = 0;
                    mStatus = eStatus.FadeOut;
                }
            }
            else if (mStatus == eStatus.FadeOut)
            {
                if (mTimer > 0.5f)
                {
                    mStatus = eStatus.None;
                    Node.Recycle();
                }
            }
        }

        /// <summary>
        /// Rises by speed times elapsed time in local space; e.g. 0.016 s at 300 moves 4.8 units.
        /// </summary>
        protected virtual void Move(float deltaTime)
        {
            RectTransform tr = View.transform as RectTransform;
            if (tr)
            {
                Vector3 v = tr.localPosition;
                v.y += deltaTime * mSpeed;
                tr.localPosition = v;
            }
        }
    }

    public class UISmallNotice : UINotice
    {
        protected override void OnShow()
        {
            base.OnShow();
            mSpeed = 100;
            RectTransform tr = View.transform as RectTransform;
            if (tr)
            {
                // The bottom-right pivot sits on the anchor point, and the notice rises from there
                // through anchoredPosition.
                tr.pivot = new Vector2(1, 0);
                tr.anchoredPosition = new Vector2(0, 0);
            }
        }

        protected override void Move(float deltaTime)
        {
            RectTransform tr = View.transform as RectTransform;
            if (tr)
            {
                Vector2 v = tr.anchoredPosition;
                v.y += deltaTime * mSpeed;
                tr.anchoredPosition = v;
            }
        }

        
    }

    public class UIHScrollNotice : UINotice
    {
        protected override void OnShow()
        {
            base.OnShow();
            // Layout happens only when the label was found; without it, OnUpdate recycles the node
            // on its first frame.
            if (mContentText)
            {
                RectTransform ctr = mContentText.rectTransform;
                Vector2 v = ctr.sizeDelta;
                // The width is set to the preferred width, so that width decides how far the text
                // must scroll.
                v.x = mContentText.preferredWidth;
                ctr.sizeDelta = v;

                ctr.anchoredPosition = new Vector2(0, 0);

                RectTransform tr = View.transform as RectTransform;
                if (tr)
                {
                    tr.pivot = new Vector2(0.5f, 1);
                    tr.anchoredPosition = new Vector2(0, -200);
                }
            }
        }

        /// <summary>
        /// Replaces the base timeline: the text slides left at 100 units/s and is recycled below
        /// minus (width + 720); e.g. a 500-wide label goes past -1220 after about 12.2 s.
        /// </summary>
        protected override void OnUpdate(float deltaTime)
        {
            if (mContentText)
            {
                RectTransform tr = mContentText.rectTransform;
                Vector2 v = tr.anchoredPosition;
                v.x -= deltaTime * 100;
                tr.anchoredPosition = v;
                if (v.x < -(tr.sizeDelta.x + 720))
                    Node.Recycle();
            }
            else
                Node.Recycle();
        }
    }
}
