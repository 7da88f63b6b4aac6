/*
 * Queues floating combat texts for a role and releases them at a steady pace. ShowText picks a
 * world position above the role, and AddText drops an identical text that repeats too soon.
 * OnUpdate shows at most one queued entry per INTERVAL by spawning a CombatText node under the 3D
 * canvas; this component keeps no reference to that node.
 */
using System.Collections.Generic;
using UnityEngine;
using IxneNo.Core;

namespace DalleLio
{
    public class RoleCombatText : RoleComponent
    {
        private static readonly float INTERVAL = 0.1f;
        private static readonly float REPEAT_INTERVAL = 0.2f;

        private Queue<CombatTextData> mShowQueue = new Queue<CombatTextData>();
        private double mLastShowTime;
        private double mLastAddTime;
        private string mLastAddText;
        
        private RoleView mRoleView;
        
        protected override void OnCreate()
        {
            mLastShowTime = 0;
            mLastAddTime = 0;
            mLastAddText = null;
        }

        protected override void OnDestroy()
        {
            // Pending texts are discarded and never shown once the role is gone.
            mShowQueue.Clear();
            mRoleView = null;
            base.OnDestroy();
        }

        private void AddText(CombatTextData data)
        {
            //相邻两次相同文本至少间隔一段时间
            if (data.Content != mLastAddText || 
                Context.Time - mLastAddTime > REPEAT_INTERVAL)
            {
                // A repeat is dropped, not delayed. With a gap of 0.2, "-50" added at 1.0 is
                // queued, the same text at 1.1 is discarded, and at 1.25 it is queued again. The
                // timestamp moves only when a text is accepted.
                mLastAddTime = Context.Time;
                mLastAddText = data.Content;
                mShowQueue.Enqueue(data);
            }
        }

        public void ShowText(string text, int font)
        {
            var data = new CombatTextData();
            data.Content = text;
            data.Font = font;

            if (mRoleView == null)
            {
                // The RoleView is looked up on first use and then cached.
                mRoleView = Context.GetComponent<RoleView>(true);
            }

            if (mRoleView != null && mRoleView.HpNode)
            {
                data.Position = mRoleView.HpNode.position;
            }
            else
            {
                // Without a loaded HpNode, the text starts 2.2 units above the role's position.
                data.Position = Context.Position;
                data.Position.y += 2.2f;
            }

            AddText(data);
        }

        private void ShowNext(CombatTextData data)
        {
            var view = BaseContext.Create<NodeContext>();
            view.CreateView<CombatText>().Data = data;
            view.SetParent(UICanvas3D.Canvas3D.transform, true);
            view.SetActive(true);
            view.SetPosition(data.Position);
            view.View.SetResource("CombatText", "UI/Scene/CombatText");
        }

        protected override void OnUpdate(float deltaTime)
        {
            if (mShowQueue.Count > 0)
            {
                // The comparison is strict. Three texts queued together appear on three separate
                // updates, each more than 0.1 after the previous one.
                if (Context.Time - mLastShowTime > INTERVAL)
                {
                    mLastShowTime = Context.Time;
                    ShowNext(mShowQueue.Dequeue());
                }
            }
        }
    }
}
