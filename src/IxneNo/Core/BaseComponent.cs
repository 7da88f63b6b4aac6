/*
 * Gives components a lifecycle tied to a context. Create stores the context, registers event
 * handlers, runs the creation hooks and applies AutoEnable. Destroy runs these steps in reverse
 * and then clears the context, which is what Destroyed checks. Handlers added through
 * AddEventHandler are kept per event in mOwnerListeners, so Destroy can unregister them from the
 * context without help from subclasses. Update forwards to OnUpdate only while Enabled is true,
 * and SetEnable raises OnEnable or OnDisable only when the state changes.
 */
using IxneNo;

namespace IxneNo.Core
{
    /// <summary>
    /// Component基础类
    /// </summary>
    public class BaseComponent : IComponent
    {
        /// <summary>
        /// Null before Create and after Destroy; Destroyed, AddEventHandler and the handler cleanup
        /// rely on that.
        /// </summary>
        private IContext mContext;
        /// <summary>
        /// 判断是否掉用了Destroy此对象
        /// </summary>
        public bool Destroyed => mContext == null;
        /// <summary>
        /// 获取是否启用此组件
        /// </summary>
        public bool Enabled { get; private set; }
        /// <summary>
        /// 是否自动启用
        /// </summary>
        public virtual bool AutoEnable => false;

        /// <summary>
        /// 父类Create调用此方法
        /// </summary>
        protected virtual void SuperCreate()
        {
        }
        /// <summary>
        /// 父类Destroy掉用此方法
        /// </summary>
        protected virtual void SuperDestroy()
        {
        }
        /// <summary>
        /// 当父类Create执行后调用
        /// </summary>
        protected virtual void OnCreate()
        {
        }
        /// <summary>
        /// 设置Enable为true时调用
        /// </summary>
        protected virtual void OnEnable()
        {
        }
        /// <summary>
        /// 设置Enable为false时调用
        /// </summary>
        protected virtual void OnDisable()
        {
        }
        /// <summary>
        /// 当调用了Destroy时掉用执行
        /// </summary>
        protected virtual void OnDestroy()
        {
        }
        /// <summary>
        /// 当调用了Update时执行(仅当Enable为true时，调用OnUpdate)
        /// </summary>
        /// <param name="deltaTime">当前时间与上一帧时间的间隔</param>
        protected virtual void OnUpdate(float deltaTime)
        {
        }

        /// <summary>
        /// 获取Context对象
        /// </summary>
        public T GetContext<T>() where T : IContext
        {
            // A plain cast of the stored context; after Destroy the stored value is null.
            return (T)mContext;
        }
        /// <summary>
        /// 创建组件
        /// </summary>
        /// <param name="context">当前上下文</param>
        public void Create(IContext context)
        {
            mContext = context;
            // Handlers are registered after mContext is set and before the hooks run, because
            // AddEventHandler does nothing while Destroyed is true.
            AddEventHandlers();
            SuperCreate();
            OnCreate();
            // Enabled is false after construction or Destroy, so with AutoEnable false this call
            // changes nothing and OnDisable is not raised.
            SetEnable(AutoEnable);
        }
        /// <summary>
        /// 设置是否启用此组件
        /// </summary>
        public void SetEnable(bool enabled)
        {
            // Calls that repeat the current value return here, so OnEnable and OnDisable run only
            // on real transitions.
            if (Enabled == enabled) return;

            Enabled = enabled;
            if (enabled)
            {
                OnEnable();
            }
            else
            {
                OnDisable();
            }
        }
        /// <summary>
        /// 销毁组件
        /// </summary>
        public void Destroy()
        {
            // Disabling first means OnDisable runs before OnDestroy, and only if the component was
            // enabled.
            SetEnable(false);
            OnDestroy();
            SuperDestroy();
            // This must run before mContext is cleared, because unregistering goes through the
            // context.
            RemoveEventHandlers();
            mContext = null;
        }

        /// <summary>
        /// 父类Create时调用此方法添加事件监听
        /// </summary>
        protected virtual void AddEventHandlers()
        {
        }
        /// <summary>
        /// 父类Destroy时调用此方法移除事件监听
        /// </summary>
        protected void RemoveEventHandlers()
        {
            var listeners = mOwnerListeners;
            for (int i = 0, length = mOwnerListeners.Count; i < length; i++)
            {
                var item = listeners[i];
                if (item != null && item.Handler != null)
                {
                    mContext.RemoveListener(item.Name, item.Handler);
                    // The CallerListener entry stays in the list with a null handler, so a later
                    // Create can reuse it in AddEventHandler.
                    item.Handler = null;
                }
            }
        }
        /// <summary>
        /// 添加事件监听，当Destroy时自动移除
        /// </summary>
        protected void AddEventHandler(eEvent eventName, EventHandler handler)
        {
            if (Destroyed) return;
            var listener = FindEventListener(eventName, mOwnerListeners);
            if (listener == null)
            {
                listener = new CallerListener(eventName);
                mOwnerListeners.Add(listener);
            }

            // Each component keeps one handler per event: if this event already has a live
            // handler, the new one is ignored and is not registered.
            if (listener.Handler == null)
            {
                listener.Handler = handler;
                mContext.AddListener(eventName, handler);
            }
        }

        /// <summary>
        /// 内部使用，查找监听
        /// </summary>
        protected CallerListener FindEventListener(eEvent eventName, FastArray<CallerListener> listeners)
        {
            var ename = (int)eventName;
            for (int i = 0, length = listeners.Count; i < length; i++)
            {
                var item = listeners[i];
                if (item != null && item.Id == ename)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// 内部使用，用于处理监听缓存
        /// </summary>
        protected class CallerListener
        {
            public int Id { get; private set; }
            public eEvent Name { get; private set; }
            public EventHandler Handler;

            public CallerListener(eEvent name)
            {
                Id = (int)name;
                Name = name;
            }
        }
        /// <summary>
        /// Holds one entry per distinct event; entries are never removed here, only their Handler
        /// cleared.
        /// </summary>
        private FastArray<CallerListener> mOwnerListeners = new FastArray<CallerListener>(1);

        /// <summary>
        /// 当前系统调用Update方法
        /// </summary>
        public void Update(float deltaTime)
        {
            // Destroy leaves Enabled false, so a destroyed component still held in a list ignores
            // Update.
            if (Enabled == false) return;
            OnUpdate(deltaTime);
        }
    }
}
