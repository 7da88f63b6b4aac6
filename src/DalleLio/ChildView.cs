/*
 * Binds a piece of logic to a prefab instance that exists only while a parent transform is set.
 * Setting a parent, or changing the asset while parented, asks GResource for a prefab reference.
 * When its load callback arrives, the instance gets a NodeView and is placed under the parent, and
 * the show hooks, node events and player listeners run. Clearing the parent or destroying the
 * component runs the hide steps in reverse and hands the reference back to its loader. Data
 * changes reach subclasses through OnUpdateData or OnRefreshData.
 */
using IxneNo.Core;
using UnityEngine;

namespace DalleLio {
    public class ChildView : IxneNo.Core.BaseComponent {
        /// <summary>
        /// Prefab reference for the current asset pair; null until Show first needs it, and null
        /// again after ReleaseResource.
        /// </summary>
        private IResourceReference mResource;
        private string mAssetName;
        private string mAssetBundle;
        private object mData;
        /// <summary>
        /// Also acts as the visibility switch: a non-null parent means the view should be shown.
        /// </summary>
        private Transform mParent;

        public PlayerContext LocalPlayer {
            get {
                return GApp.Player;
            }
        }
        public NodeContext Node {
            get {
            	return GetContext<NodeContext>();
            }
        }
        public NodeView View { get; private set; }
        public object Data {
            get {
                return mData;
            }
            // The comparison is by reference, so assigning the same instance calls OnRefreshData.
            // Anything else, including a value type boxed anew, is stored first and then passed to
            // OnUpdateData with the previous value.
            set {
                if(mData == value) {
                    OnRefreshData();
                }
                else {
                    object oldValue = mData;
                    mData = value;
                    OnUpdateData(value, oldValue);
                }
            }
        }
        
        protected virtual void OnUpdateData(object newData, object oldData) { }
        protected virtual void OnRefreshData() { }
        protected virtual void OnShow() { }
        protected virtual void OnHide() { }
        /// <summary>
        /// Goes through SetParent so destruction takes the same hide-and-release path; if no parent
        /// was ever set, nothing runs.
        /// </summary>
        protected override void SuperDestroy() {
            SetParent(null);
        }
        /// <summary>
        /// A resource is made when either the name or the bundle is non-empty. With both empty the
        /// view never gets an instance, and Show does nothing further.
        /// </summary>
        protected IResourceReference CreateResource() {
            if(string.IsNullOrEmpty(mAssetBundle) == false ||
               string.IsNullOrEmpty(mAssetName) == false) {
                return GResource.CreatePrefab(mAssetName , mAssetBundle);
            }
            return null;
        }
        public T GetVariable<T>(string variableName) where T : Component {
            // Returns null before the prefab has loaded, because View is only set in
            // OnResourceLoaded.
            if(string.IsNullOrEmpty(variableName)) return null;
            if(View == null) return null;
            return View.GetVariableAs<T>(variableName);
        }
        public void SetResource(string assetName,string assetBundle) {
            // Changing either name or bundle hides and drops the current instance; it reloads
            // only if a parent is already set.
            if(mAssetName != assetName || mAssetBundle != assetBundle) {
                Hide();
                mAssetName = assetName;
                mAssetBundle = assetBundle;
                if(mParent) {
                    Show();
                }
            }
        }
        public void SetParent(Transform parent) {
            if(mParent != parent) {
                mParent = parent;
                if(parent) {
                    Show();
                }
                else {
                    Hide();
                }
            }
        }
        /// <summary>
        /// Load callback. It may run at once, when the reference already holds an instance, or
        /// frames later. If the parent was cleared in the meantime, the result is logged and
        /// ignored.
        /// </summary>
        protected void OnResourceLoaded(Object res) {
            if(mParent == null) {
                GDebug.LogError("node is destroyed " + res.name);
                return;
            }
            GameObject go = res as GameObject;
            if(go) {
                // Prefabs without a NodeView get one added, so every loaded instance can serve
                // variables and events.
                View = go.GetComponent<NodeView>();
                if(View == null) {
                	View = go.AddComponent<NodeView>();
                }
                AddViewEventHandlers();
                // Show now takes its View branch and places the instance under the parent before
                // the next line activates it.
                Show();
                go.SetActive(true);
            }
        }
        private void ReleaseResource() {
            // View handlers are removed before release because the released instance goes back to
            // the loader's pool and may be handed out again.
            if(mResource != null) {
                RemoveViewEventHandlers();
                mResource.Release();
                mResource = null;
            }
            // View is cleared even without a resource, so the next Show goes back to loading.
            View = null;
        }
        private void LoadResource(IResourceReference res) {
            // Passing the reference already held is a no-op, so it is never released and then
            // reloaded onto itself.
            if(res == mResource) return;
            ReleaseResource();
            if(res != null) {
                mResource = res;
                mResource.Load(OnResourceLoaded);
            }
        }
        protected void NotifyShow() {
            Node.SendEvent(eEvent.View_OnChildShow, this);
        }
        protected void NotifyHide() {
            Node.SendEvent(eEvent.View_OnChildHide, this);
        }
        
        /// <summary>
        /// With no instance yet, Show starts or repeats a load; OnResourceLoaded calls back here
        /// once View exists.
        /// </summary>
        private void Show() {
            if(View) {
                Transform transform = View.transform;
                transform.SetParent(mParent);
                // Every time it is shown, the instance is reset to the parent's origin with no
                // rotation and unit scale.
                transform.localEulerAngles = Vector3.zero;
                transform.localPosition = Vector3.zero;
                transform.localScale = Vector3.one;
                OnShow();
                NotifyShow();
                SetEnable(true);
                AddPlayerEventHandlers();
            }
            else {
                if(mResource == null) {
                    IResourceReference res = CreateResource();
                    if(res != null) {
                        LoadResource(res);
                    }
                }
                else {
                    // A reference that already holds an instance answers at once, so this path
                    // also covers a reused one.
                    mResource.Load(OnResourceLoaded);
                }
            }
        }
        /// <summary>
        /// The hide hooks run in the reverse order of the show hooks, and only when an instance
        /// exists; the resource is released in every case.
        /// </summary>
        private void Hide() {
            if(View) {
                RemovePlayerEventHandlers();
                SetEnable(false);
                NotifyHide();
                OnHide();
            }
            ReleaseResource();
        }
        
        private void AddViewEventHandlers() {
            if(View is UINodeView) {
                (View as UINodeView).RegisterClickHandler(ClickHandler);
            }
        }
        private void RemoveViewEventHandlers() {
            if(View is UINodeView) {
                (View as UINodeView).UnRegisterClickHandler();
            }
        }
        
        protected virtual void AddPlayerEventHandlers() { }
        protected void RemovePlayerEventHandlers() {
            // Listeners stay in the array with their handler set to null, so AddPlayerEventHandler
            // can reuse the entry for the same event.
            FastArray<CallerListener> listeners = mPlayerListeners;
            for(int i = 0, count = listeners.Count;i < count;i++) {
                CallerListener listener = listeners[i];
                if (listener != null && listener.Handler != null)
                {
                    LocalPlayer.RemoveListener(listener.Name, listener.Handler);
                    listener.Handler = null;
                }
            }
        }
        
        /// <summary>
        /// Registers at most one handler per event id. While an entry holds a handler, later calls
        /// for that id are ignored until RemovePlayerEventHandlers clears it.
        /// </summary>
        protected void AddPlayerEventHandler(eEvent id,EventHandler handler) {
            if(Destroyed) return;
            CallerListener listener = FindEventListener(id,mPlayerListeners);
            if(listener == null) {
                listener = new CallerListener(id);
                mPlayerListeners.Add(listener);
            }
            if(listener.Handler == null) {
                listener.Handler = handler;
                LocalPlayer.AddListener(id, handler);
            }
        }
        /// <summary>
        /// Entries are added but never removed, only emptied.
        /// </summary>
        private FastArray<CallerListener> mPlayerListeners = new FastArray<CallerListener>(1);
        /// <summary>
        /// Registered on UINodeView instances in AddViewEventHandlers; it plays the click sound
        /// before handing the event to OnClick.
        /// </summary>
        protected void ClickHandler(UIEventHandler sender) {
            GSound.PlayClickSound();
            OnClick(sender);
        }
        
        protected virtual void OnClick(UIEventHandler sender) {
            
        }
    }
}
