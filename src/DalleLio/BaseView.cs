/*
 * Base for views that load a prefab through a resource reference, attach the instance under the
 * node and drive a show/hide cycle. SetResource or Show starts a load; OnResourceLoaded parents
 * the object, wraps it in a NodeView via InitView, and calls Show if the node is active. Show and
 * Hide toggle the component, send View_OnShow or View_OnHide on the node with this view as
 * argument, and add or remove player listeners. Destruction hides and then releases the resource,
 * and player listeners are kept in one list so they can be detached and re-attached across shows.
 */
using UnityEngine;
using UnityEngine.UI;
using PelbeRa;
using IxneNo.Core;

namespace DalleLio
{
    public class BaseView :BaseComponent, IView
    {
        /// <summary>
        /// Holds one entry per player event id; an entry whose Handler is null is currently
        /// detached.
        /// </summary>
        private FastArray<CallerListener>   mPlayerListeners = new FastArray<CallerListener>(1); 
        // 加载资源引用对象
        private IResourceReference           mResource;
        //资源路径
        private string                       mResName;
        private string                       mResBundle;
        //自定义数据格式。数据发生变化会触发OnUpdateData
        private object                       mData;
        //
        public PlayerContext                 LocalPlayer { get { return GApp.Player; } }
        public NodeContext                   Node { get { return GetContext<NodeContext>(); } }
        public NodeView                      View { get; private set; }
        /// <summary>
        /// Compared by reference: assigning the same object calls OnRefreshData, while any other
        /// object, including a separately boxed equal value, calls OnUpdateData with the new and
        /// previous values.
        /// </summary>
        public object                        Data
        {
            get
            {
                return mData;
            }
            set
            {
                if (mData == value)
                {
                    OnRefreshData();
                }
                else
                {
                    var oldData          = mData;
                    mData                = value;
                    OnUpdateData(value, oldData);
                }
            }
        }
        public         int                  WindowId{get;set;}
        public virtual bool                 IsWindow { get { return false; } }
        public virtual bool                 IsTabView { get { return false; } }
        protected virtual void OnUpdateData(object newData, object oldData) { }
        protected virtual void OnRefreshData() { }
        //发生在组件重新实始化前。
        protected virtual void OnViewAwake() { }
        //发生在组件重新实始化时。
        protected virtual void OnViewEnable() { }
        //发生在组件释放时。
        protected virtual void OnViewDisable() { }
        //
        protected virtual void OnShow() { }
        protected virtual void OnHide() { }
        //
        protected override void SuperDestroy() 
        {
            // Hiding first removes player listeners and sends the hide event while the view still
            // exists; releasing then tears the view down.
            Hide();
            ReleaseResource();
        }
        /// <summary>
        /// Returns null unless a name or a bundle is set; either one alone is enough to request a
        /// prefab.
        /// </summary>
        protected IResourceReference    CreateResource() 
        {
            if (!string.IsNullOrEmpty(mResBundle)|| !string.IsNullOrEmpty(mResName))
                return GResource.CreatePrefab(mResName , mResBundle); 
            return null;
        }
        // Variable metoods
        public T        GetVariable<T>(string variableName) where T : Component
        {
            // Returns null for an empty name or before the view has loaded.
            if (string.IsNullOrEmpty(variableName)) return null;
            if (View == null) return null;
            return View.GetVariableAs<T>(variableName);
        }

        /// <summary>
        /// Changing the resource hides and releases the old view first. The new one loads only when
        /// the node is active; otherwise it loads on the next Show.
        /// </summary>
        public void SetResource(string resName,string resBundle)
        {
            if(mResName != resName || mResBundle != resBundle)
            {
                // A shown view is hidden first, so its player listeners come off.
                if (Enabled) Hide();
                ReleaseResource();
                //
                mResName = resName;
                mResBundle = resBundle;
                //
                if (Node.Active)
                {
                    var res = CreateResource();
                    if(res != null)
                    {
                        LoadResource(res);
                    }
                }
            }
        }
        // InitView : 初始化流程
        private void InitView( GameObject view)
        {
            // Reuses a NodeView already on the prefab and adds one only if none exists; the awake,
            // enable and click-registration steps then run in that order.
            View = view.GetComponent<NodeView>();
            if (View == null)
            {
                View = view.AddComponent<NodeView>();
            }
            OnViewAwake();
            OnViewEnable();
            AddViewEventHandlers();
        }
        private void ReleaseView()
        {
            // Undoes InitView in reverse order; View is cleared last so the hooks still see it.
            RemoveViewEventHandlers();
            OnViewDisable();
            View                 = null;
        }

        // load流程
        protected void                  OnResourceLoaded(UnityEngine.Object res)
        {
            // A load that finishes after the node is destroyed is logged and dropped without being
            // attached.
            if (Node == null  || Node.Destroyed == true)
            {
                GDebug.LogError("node is destroyed " + res.name);
                return;
            }
            //InitView第一要把当前GameObject实例展示出来。然后调用OnViewAwake方法，再AddViewEventHandlers事件监听。
            var go                   = res as GameObject;
            if (go)
            {
                // Activated before parenting and InitView so the view hooks run on an active
                // object.
                go.SetActive(true);
                Node.AddChild(go.transform, true);
                InitView(go);
                // 完成效果加载之后，继续Show效果
                if (Node.Active)
                {
                    Show();
                }
            }
        }
        private void ReleaseResource()
        {
            // Nothing is released when no reference is held, so a second call has no effect.
            if (mResource != null)
            {
                ReleaseView();
                mResource.Release();
                mResource = null;
            }
        }

        // LoadResource为内部load资源函数
        private void LoadResource(IResourceReference res)
        {
            // Passing the current reference again does nothing; any other reference replaces the
            // held one, which is released before loading.
            if (res == mResource)  return;
            //
            ReleaseResource();
            //
            if (res != null)
            {
                mResource        = res;
                mResource.Load(OnResourceLoaded);
            }
        }
        protected virtual void          NotifyShow()
        {
            // BaseViewComponent listens for this event and uses the view passed here to find its
            // named sub-view.
            Node.SendEvent(eEvent.View_OnShow,this);
        }
        protected virtual void          NotifyHide()
        {
            Node.SendEvent(eEvent.View_OnHide, this);
        }

        public void     Show()
        {
            // With no view yet, this starts a load or asks the held reference to load again;
            // OnResourceLoaded then calls Show once the prefab arrives, if the node is active.
            if(View)
            {
                // Hooks run before the component is enabled and player listeners are added; Hide
                // performs the mirror steps in reverse order.
                OnShow();   
                NotifyShow();
                SetEnable(true);
                AddPlayerEventHandlers();
            }
            else
            {// 还没Load完成
                if (mResource == null)
                {
                    var res = CreateResource();
                    if(res != null)
                    {
                        LoadResource(res);
                    }
                }
                else
                {
                    mResource.Load(OnResourceLoaded);
                }
            }
        }
        public void     Hide()
        {
            // Does nothing while no view is loaded.
            if (View )
            {
                RemovePlayerEventHandlers();        
                SetEnable(false);
                NotifyHide();
                OnHide();
            }
        }

        #region Commit Handle
        //
        // 添加组件的点击等等按键的事件监听
        private void AddViewEventHandlers()
        {
            // Only UINodeView instances get click registration; routed clicks reach ClickHandler,
            // which plays the click sound and then calls OnClick.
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
        protected virtual void          AddPlayerEventHandlers(){}
        protected void                  RemovePlayerEventHandlers()
        {
            // Entries stay in the list with Handler cleared, so a later AddPlayerEventHandler for
            // the same id reuses them and registers again.
            var array                = mPlayerListeners; 
            var count                = array.Count;
            for (var i               = 0; i < count; ++i)
            {
                var listener         = array[i];
                if (listener != null && listener.Handler != null)
                {
                    LocalPlayer.RemoveListener(listener.Name, listener.Handler);
                    listener.Handler = null;
                }
            }
        }
        protected void                  AddPlayerEventHandler(eEvent id,EventHandler handler)
        {
            // Ignored after destruction. Adding the same event id again while it is attached keeps
            // the first handler and registers no second one.
            if (Destroyed == true)  return;
            var item            = FindEventListener(id,mPlayerListeners);
            if(item == null)
            {
                item = new CallerListener(id);
                mPlayerListeners.Add(item);
            }
            if (item.Handler == null)
            {
                item.Handler    = handler;
                LocalPlayer.AddListener(id, handler);
            }
        }
        // 监听控件鼠标事件
        protected void                  ClickHandler(UIEventHandler sender)
        {
            // play click sounds
            GSound.PlayClickSound();
            //
            OnClick(sender);
        }
        protected virtual void          OnClick(UIEventHandler sender)
        {

        }
        #endregion
    }
}
