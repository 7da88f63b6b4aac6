/*
 * Keeps one stack of reusable objects per runtime type, keyed by the type's hash code. Pop returns
 * a stored instance or builds a new one through its parameterless constructor. Push stores an
 * instance for later use. Objects come back in the state they were pushed in, so callers reset
 * their own state, as BaseContext.Create and RandomIndex.Init do.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace IxneNo.Core
{
    public class GPool
    {
        public static readonly GPool I = new GPool();

        private ConcurrentDictionary<int, IPool> mPools = new ConcurrentDictionary<int, IPool>();

        public void Push(object item)
        {
            if (item == null) return;

            var type = item.GetType();
            var hash = type.GetHashCode();

            if (!mPools.TryGetValue(hash, out IPool pool))
            {
                pool = new Pool(type);
                mPools.TryAdd(hash, pool);
            }
            pool.Push(item);
        }
        public object Pop(Type type)
        {
            var hash = type.GetHashCode();

            if (!mPools.TryGetValue(hash, out IPool pool))
            {
                pool = new Pool(type);
                mPools.TryAdd(hash, pool);
            }
            return pool.Pop();
        }

        public T Pop<T>() where T : new()
        {
            return (T)Pop(typeof(T));
        }

        private class Pool : IPool
        {
            private Type mType;
            private ConcurrentStack<object> mInstances = new ConcurrentStack<object>();
            public Pool(Type type)
            {
                mType = type;
            }
            public object Pop()
            {
                if (mInstances.Count > 0)
                {
                    if (mInstances.TryPop(out object item))
                    {
                        return item;
                    }
                }
                // When the stack is empty, a new instance is created, which needs a public
                // parameterless constructor.
                return Activator.CreateInstance(mType);
            }
            public void Push(object item)
            {
                // Beyond 10000 stored instances, the item is logged and dropped, leaving it to
                // garbage collection.
                if (mInstances.Count > 10000)
                {
                    GDebug.LogError(mType.Name + " 对象池中的对象数量已经超过10000");
                    return;
                }
                // Only instances of exactly this pool's type are stored; subclasses are ignored.
                if (item != null && item.GetType() == mType)
                {
                    mInstances.Push(item);
                }
            }
        }
    }
}
