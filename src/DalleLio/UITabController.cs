/*
 * Connects a set of tab buttons to views shown under one root, letting one button be selected at a
 * time. A click creates the button's view, selects the button and keeps the view it replaces in
 * mLast until the new view fires its show event, then recycles it. If the current view hides, it
 * is recycled and its button deselected. Show and hide events from the views are sent on as
 * tab-view events.
 */
#region

using IxneNo.Core;
using UnityEngine;

#endregion

namespace DalleLio
{
    public class UITabController : EventDispatcher
    {
        // 点击按钮可额外恢复原状态
        public bool EnableToggle;

        private Transform mViewRoot;

        // 当前选择的TabButton
        private UITabButton mSelected;

        // 上一个View
        private UINodeContext mLast;

        // 当前View
        private UINodeContext mCurrent;

        public UINodeContext Current => mCurrent;


        /// <summary>
        /// defaultIndex -1 or any index out of range selects nothing; a default selection plays no
        /// click sound, because only ClickHandler plays it.
        /// </summary>
        public void Init(Transform viewRoot, UITabButton[] tabButtons, int defaultIndex = -1)
        {
            var len = tabButtons.Length;
            mViewRoot = viewRoot;
            for (var i = 0; i < len; i++) tabButtons[i].ClickHandler = ClickHandler;

            if (defaultIndex > -1 && defaultIndex < len) OnClickTabButton(tabButtons[defaultIndex]);
        }

        public void Dispose()
        {
            if (mSelected)
            {
                mSelected.SetState(false);
                mSelected = null;
            }

            if (mLast != null) mLast.Recycle();

            if (mCurrent != null) mCurrent.Recycle();

            mLast = null;
            mCurrent = null;
            mViewRoot = null;
        }

        private void ClickHandler(UIEventHandler sender)
        {
            GSound.PlayClickSound();
            OnClickTabButton(sender);
        }

        private void OnClickTabButton(UIEventHandler sender)
        {
            var button = sender as UITabButton;
            if (button && !string.IsNullOrEmpty(button.ViewName))
            {
                var selected = mSelected;
                // Clicking the selected button again hides the current view when EnableToggle is
                // set, and does nothing otherwise.
                if (button == selected)
                {
                    if (mCurrent != null && EnableToggle) mCurrent.SetActive(false);
                    return;
                }

                var view = Gui.CreateView(button.ViewName);
                if (view != null)
                {
                    if (selected) selected.SetState(false);

                    button.SetState(true);
                    mSelected = button;

                    // During fast switching the view still waiting in mLast is recycled at once,
                    // so at most two views are kept.
                    if (mLast != null) mLast.Recycle();

                    mLast = mCurrent;
                    mCurrent = view;
                    if (view.View is UITabView tabView) tabView.TabButton = button;
                    view.SetParent(mViewRoot);
                    // The new view goes first among its siblings, so the view being replaced stays
                    // drawn over it until the new one shows.
                    view.SetAsFirstSibling();
                    view.AddListener(eEvent.View_OnShow, OnViewShow);
                    view.AddListener(eEvent.View_OnHide, OnViewHide);
                    view.View.SetResource(button.ViewResName, button.ViewResBundle);
                    view.SetActive();
                }
            }
        }

        private void OnViewHide(object view)
        {
            SendEvent(eEvent.View_OnTabViewHide, view);
            // Only hiding the current view clears the selection; hide events from older views are
            // just sent on.
            if (mCurrent != null && mCurrent.View == view)
            {
                mCurrent.Recycle();
                mCurrent = null;

                if (mSelected)
                {
                    mSelected.SetState(false);
                    mSelected = null;
                }
            }
        }

        private void OnViewShow(object view)
        {
            SendEvent(eEvent.View_OnTabViewShow, view);
            if (mLast != null)
            {
                mLast.Recycle();
                mLast = null;
            }
        }
    }
}
