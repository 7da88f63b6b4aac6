/*
 * Acts as a pooled container that owns components, a timer and event dispatch inherited from
 * EventDispatcher. Create<T> takes an instance from GPool, gives it a Gid and resets its timer.
 * Recycle clears the Gid, destroys components and handlers, and returns the object to the pool.
 * Update advances timer ticks, then the OnUpdate hook, then each component in the order it was
 * added. Component instances stay in mComponents after being destroyed, and AddComponent revives a
 * destroyed instance of the same type instead of allocating a new one.
 */
using System;
using IxneNo;

namespace IxneNo.Core
{
    public class BaseContext : EventDispatcher, IContext
    {
        /// <summary>
        /// Gid is null between Recycle and the next Create, and that is what marks the context as
        /// destroyed.
        /// </summary>
        public bool Destroyed => Gid == null;
        public string Gid { get; private set; }
        /// <summary>
        /// Seconds accumulated by GTimer.Update since the last Create, unless SetTime overwrote the
        /// value.
        /// </summary>
        public double Time => mTimer.Current;

        private GTimer mTimer = new GTimer();
        private FastArray<IComponent> mComponents = new FastArray<IComponent>(1);

        protected virtual void SuperCreate() { }
        protected virtual void SuperRecycle() { }
        protected virtual void OnCreate() { }
        protected virtual void OnRecycle() { }

        protected virtual void OnAddComponent(IComponent comp) { }
        protected virtual void OnRemoveComponent(IComponent comp) { }

        /// <summary>
        /// 创建上下文对象
        /// </summary>
        public static T Create<T>(string gid = null) where T : BaseContext, new()
        {
            // The pooled object may be a recycled context; the assignments below reset the state
            // that Recycle leaves behind.
            var ctx = GPool.I.Pop<T>();

            // Null or an empty string yields a fresh GUID string; any other value is used as
            // given.
            ctx.Gid = string.IsNullOrEmpty(gid) ? Guid.NewGuid().ToString() : gid;

            ctx.mTimer.Clear();

            ctx.SuperCreate();
            ctx.OnCreate();
            return ctx;
        }

        /// <summary>
        /// 回收上下文对象
        /// </summary>
        public void Recycle()
        {
            // Guards against recycling twice: a second call finds Gid null and does nothing, so
            // the object is pushed to the pool once.
            if (Gid != null)
            {
                // Gid is cleared first so Destroyed is already true while components and handlers
                // are torn down.
                Gid = null;
                RemoveComponents();
                RemoveListeners();
                OnRecycle();
                SuperRecycle();
                GPool.I.Push(this);
            }
        }

        /// <summary>
        /// 获取已创建的组件
        /// </summary>
        private IComponent FindComponent(Type type)
        {
            var array = mComponents;
            if (array.Count > 0)
            {
                IComponent target = null;
                for (int i = 0; i < array.Count; i++)
                {
                    target = array[i];
                    // Matches the exact runtime type only and ignores whether the component is
                    // destroyed, so AddComponent can revive it.
                    if (target.GetType() == type)
                    {
                        return target;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// 创建组件
        /// </summary>
        private IComponent CreateComponent(Type type)
        {
            // Needs a public parameterless constructor. The instance is added to the list only
            // after Create returns, so an exception in Create leaves the list unchanged.
            IComponent instance = Activator.CreateInstance(type) as IComponent;
            instance.Create(this);
            mComponents.Add(instance);
            OnAddComponent(instance);
            return instance;
        }
        /// <summary>
        /// 销毁已创建的组件
        /// </summary>
        private void DestroyComponent(IComponent item)
        {
            // Skips components that are already destroyed, so OnRemoveComponent fires once per
            // Create/Destroy cycle.
            if (!item.Destroyed)
            {
                OnRemoveComponent(item);
                item.Destroy();
            }
        }

        /// <summary>
        /// 移除所有组件
        /// </summary>
        public void RemoveComponents()
        {
            var array = mComponents;
            if (array.Count > 0)
            {
                // Components are destroyed but kept in the array, so AddComponent can reuse them
                // later.
                for (int i = 0; i < array.Count; i++)
                {
                    DestroyComponent(array[i]);
                }
            }
        }
        /// <summary>
        /// 创建指定的组件
        /// </summary>
        public IComponent AddComponent(Type type)
        {
            var instance = FindComponent(type);
            if (instance != null)
            {
                // 如果当前的组件已经销毁的时候，则需要重新创建
                if (instance.Destroyed)
                {
                    // The same object is reused, so any field it set in an earlier life keeps its
                    // value unless OnCreate resets it.
                    instance.Create(this);
                    OnAddComponent(instance);
                }
                return instance;
            }
            return CreateComponent(type);
        }
        public T AddComponent<T>()
            where T : IComponent, new()
        {
            // The new() constraint is not used for construction; AddComponent(Type) builds
            // instances through Activator.
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// 获取已添加的组件
        /// </summary>
        public T GetComponent<T>(bool includeSubClass = true)
            where T : IComponent
        {
            var array = mComponents;
            if (array.Count > 0)
            {
                IComponent target = null;
                for (int i = 0; i < array.Count; i++)
                {
                    target = array[i];
                    var type = target.GetType();
                    // Returns the first live match in add order. With includeSubClass set, a
                    // derived component earlier in the list wins over an exact match later.
                    // IsSubclassOf follows base classes, not implemented interfaces.
                    if (type == typeof(T) && !target.Destroyed)
                    {
                        return (T)target;
                    }
                    if (includeSubClass)
                    {
                        if (type.IsSubclassOf(typeof(T)) && !target.Destroyed)
                        {
                            return (T)target;
                        }
                    }
                }
            }
            // Null when no live component matches.
            return default;
        }
        /// <summary>
        /// 移除指定组件
        /// </summary>
        public void RemoveComponent<T>(bool includeSubClass = false) where T : IComponent
        {
            // Unlike GetComponent, subclass matching is off by default here, so only the exact
            // type is removed.
            var component = GetComponent<T>(includeSubClass);
            if (component != null)
            {
                DestroyComponent(component);
            }
        }
        /// <summary>
        /// 移除指定组件
        /// </summary>
        public void RemoveComponent(IComponent component)
        {
            if (component != null)
            {
                var array = mComponents;
                if (array.Count > 0)
                {
                    IComponent target = null;
                    for (int i = 0; i < array.Count; i++)
                    {
                        target = array[i];
                        // Compares references, so only this exact instance is destroyed.
                        if (target == component)
                        {
                            DestroyComponent(target);
                            return;
                        }
                    }
                }
            }
        }

        public void AddDelayCall(TickHandler item, float delay = 1)
        {
            // Fires once after delay seconds. It shares the tick list with AddTick, keyed by
            // handler, so adding a handler already registered through either call replaces its
            // timing.
            mTimer.AddDelayCall(item, delay);
        }
        public void RemoveDelayCall(TickHandler item)
        {
            mTimer.RemoveDelayCall(item);
        }
        public void AddTick(TickHandler item, float interval = 0, int loopCount = 0)
        {
            // An interval of 0 calls the handler on every Update; a loopCount of 0 repeats without
            // end.
            mTimer.AddTick(item, interval, loopCount);
        }
        public void RemoveTick(TickHandler item)
        {
            mTimer.RemoveTick(item);
        }

        public void Update(float deltaTime)
        {
            // Ticks run before OnUpdate and the components, so delayed calls that fall due this
            // frame happen first.
            mTimer.Update(deltaTime);
            OnUpdate(deltaTime);

            var array = mComponents;
            if (array.Count > 0)
            {
                for (int i = 0; i < array.Count; i++)
                {
                    // Destroyed components are still visited but return at once, because Destroy
                    // disabled them.
                    array[i].Update(deltaTime);
                }
            }
        }

        public void SetTime(double time)
        {
            if (mTimer != null)
            {
                mTimer.SetTime(time);
            }
        }
        protected virtual void OnUpdate(float deltaTime) { }
    }
}
