/*
 * Base for parts of a view that appear and disappear with it. On View_OnShow it looks up its
 * NodeView by ViewName inside the shown view, then attaches player and click listeners, runs
 * OnShow and enables itself. On View_OnHide, or on destruction, it detaches them, runs OnHide,
 * disables itself and drops the view. Player listeners use the same reusable-entry scheme as
 * BaseView.
 */
using PelbeRa;
using UnityEngine;
using UnityEngine.UI;
using IxneNo.Core;

namespace DalleLio
{
    public class BaseViewComponent : BaseComponent
    {
        /// <summary>
        /// Subclasses supply the name of their sub-view; it is passed to the shown view's
        /// GetVariable.
        /// </summary>
        public virtual string           ViewName{get{return null;}}
        private FastArray<CallerListener> mPlayerListeners = new FastArray<CallerListener>(1);
        public PlayerContext            LocalPlayer { get { return GApp.Player; } }
        public UIBase                   Owner { get; private set; }
        public NodeView                 View { get; private set; }
        public NodeContext              Node { get { return GetContext<NodeContext>(); } }

        public void                     SetOwner(UIBase owner)
        {
            Owner                       = owner;
        }
        /// <summary>
        /// Returns null while no sub-view is attached.
        /// </summary>
        public T                        GetVariable<T>(string variableName) where T : Component
        {
            if (View != null)
                return View.GetVariableAs<T>(variableName);
            return null;
        }
        protected override void         AddEventHandlers()
        {
            AddEventHandler(eEvent.View_OnShow,OnViewShow);
            AddEventHandler(eEvent.View_OnHide, OnViewHide);
        }
        protected override void         SuperDestroy()
        {
            // Runs the hide path so listeners come off before base teardown; args is not read
            // there.
            OnViewHide(null);
            base.SuperDestroy();
        }
        private void                    OnViewShow(object args)
        {
            var view            = args as IView;
            // Events whose argument is not an IView are ignored; if the named sub-view is missing,
            // the component stays disabled and attaches nothing.
            if(view != null)
            {
                View            = view.GetVariable<NodeView>(ViewName);
                if(View != null)
                {
                    // 添加对Player的事件监听
                    AddPlayerEventHandlers();
                    // 添加对节点View的事件监听
                    AddViewEventHandlers();
                    OnShow();
                    //
                    SetEnable(true);
                }
            }
        }
        private void                    OnViewHide(object args)
        {
            // Acts only while a sub-view is attached, so repeated hides, or a destroy after a
            // hide, do nothing.
            if(View != null)
            {
                // 移除对Player的事件监听
                RemovePlayerEventHandlers();
                // 移除对节点View的事件监听
                RemoveViewEventHandlers();
                //
                OnHide();
                //
                SetEnable(false);
                //
                View                    = null;
            }
        }
        protected virtual void          OnShow()
        {
        }
        protected virtual void          OnHide()
        {

        }
        // 
        // 添加组件的点击等等按键的事件监听
        private void AddViewEventHandlers()
        {
            // Click registration applies only when the sub-view is a UINodeView.
            if(View is UINodeView)
            {
                (View as UINodeView).RegisterClickHandler(ClickHandler);
            }
        }
        private void RemoveViewEventHandlers()
        {
            if (View is UINodeView)
            {
                (View as UINodeView).UnRegisterClickHandler();
            }
        }
        // 添加LocalPlayer的事件监听
        protected virtual void          AddPlayerEventHandlers() { }
        protected void                  RemovePlayerEventHandlers()
        {
            // Detaches every registered player handler but keeps the entries, so the next show can
            // add handlers for the same ids again.
            var array               = mPlayerListeners;
            var count               = array.Count;
            for (var i              = 0; i < count; ++i)
            {
                var listener        = array[i];
                if (listener != null && listener.Handler != null)
                {
                    LocalPlayer.RemoveListener(listener.Name, listener.Handler);
                    listener.Handler = null;
                }
            }
        }
        protected void                  AddPlayerEventHandler(eEvent eventName, EventHandler handler)
        {
            // Skipped after destruction; an id that is already attached keeps its first handler.
            if (Destroyed == true)  return;
            var item            = FindEventListener(eventName,mPlayerListeners);
            if (item == null)
            {
                item            = new CallerListener(eventName);
                mPlayerListeners.Add(item);
            }
            if (item.Handler == null)
            {
                item.Handler = handler;
                LocalPlayer.AddListener(eventName, handler);
            }
        }


        // 监听控件鼠标事件
        protected void ClickHandler(UIEventHandler sender)
        {
            // play click sounds
            GSound.PlayClickSound();
            //
            OnClick(sender);
        }
        /// <summary>
        /// The default ignores clicks; ClickHandler has already played the click sound before
        /// calling this.
        /// </summary>
        protected virtual void OnClick(UIEventHandler sender)
        {

        }
    }
}
