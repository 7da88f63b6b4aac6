/*
 * Runs timed callbacks keyed by their handler delegate, with at most one Tick entry per handler
 * holding its interval, loop limit, fire count and elapsed time. Add registers a handler or
 * changes its timing, Remove and Clear drop entries, and Update advances every entry and drops
 * those whose loop limit is reached. Dropped Tick objects go to mPool and are reused by later Add
 * calls. GTimer owns one TickManager and forwards its delay-call and tick methods here.
 */
using System.Collections.Generic;

namespace IxneNo.Core
{
    /// <summary>
    /// 心跳管理器
    /// </summary>
    internal class TickManager
    {
        /// <summary>
        /// Recycled Tick objects that Add reuses before allocating new ones.
        /// </summary>
        private Stack<Tick> mPool = new Stack<Tick>();
        private FastArray<Tick> mTicks = new FastArray<Tick>(1);
        private Tick FindTick(TickHandler handler)
        {
            var array = mTicks;
            int length = array.Count;
            if (length > 0)
            {
                Tick item;
                for (int i = 0; i < length; i++)
                {
                    item = array[i];
                    if (item != null)
                    {
                        // Handlers are compared by delegate equality, so the same method on the
                        // same target matches.
                        if (item.Handler == handler)
                        {
                            return item;
                        }
                    }
                }
            }
            return null;
        }

        public void Clear()
        {
            var array = mTicks;
            int length = array.Count;
            if (length > 0)
            {
                Tick item;
                for (int i = 0; i < length; i++)
                {
                    item = array[i];
                    if (item != null)
                    {
                        item.Handler = null;
                        array.RemoveAt(i);
                        mPool.Push(item);
                    }
                }
                // Empties the list once every live entry has been pooled.
                array.Clear();
            }
        }

        /// <summary>
        /// 添加Tick事件
        /// </summary>
        /// <param name="handler">心跳函数</param>
        /// <param name="interval">时间间隔</param>
        /// <param name="loopCount">循环次数</param>
        public void Add(TickHandler handler, float interval, int loopCount)
        {
            if (handler == null) return;
            var item = FindTick(handler);
            if (item == null)
            {
                // A new handler reuses a pooled Tick when one is available.
                item = mPool.Count > 0 ? mPool.Pop() : new Tick();
                mTicks.Add(item);
            }
            // Re-adding an existing handler restarts it: the count and elapsed time go back to 0,
            // with the new interval and loop limit.
            item.Handler = handler;
            item.Interval = interval;
            item.Loop = loopCount;
            item.Count = 0;
            item.Current = 0;
        }
        /// <summary>
        /// 移除Tick事件
        /// </summary>
        /// <param name="handler">心跳函数</param>
        public void Remove(TickHandler handler)
        {
            var array = mTicks;
            int length = array.Count;
            if (length > 0)
            {
                for (int i = 0; i < length; i++)
                {
                    var item = array[i];
                    // Only the first match is removed; Add keeps at most one entry per handler.
                    if (item != null && item.Handler == handler)
                    {
                        item.Handler = null;
                        array.RemoveAt(i);
                        mPool.Push(item);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="deltaTime">上次调用Update到现在的时间，单位：秒</param>
        public virtual void Update(float deltaTime)
        {
            var array = mTicks;
            // Length is read once, so ticks added by a handler during this loop start on the next
            // Update.
            int length = array.Count;
            if (length > 0)
            {
                Tick item;
                for (int i = 0; i < length; i++)
                {
                    item = array[i];
                    if (item != null)
                    {
                        // True means the tick has finished or its handler was cleared, so the
                        // entry is taken out and pooled.
                        if (item.Update(deltaTime))
                        {
                            array.RemoveAt(i);
                            mPool.Push(item);
                        }
                    }
                }
                array.RemoveNullItems();
            }
        }

        /// <summary>
        /// 保存Tick的时间信息
        /// </summary>
        private class Tick
        {
            /// <summary>
            /// How many times the handler has fired since the last Add.
            /// </summary>
            public int Count;

            /// <summary>
            /// 0 means repeat forever; AddDelayCall passes 1.
            /// </summary>
            public int Loop;
            public float Interval;
            public float Current;
            public TickHandler Handler;

            public bool Update(float delta)
            {
                // An entry whose handler was cleared reports itself finished, so Update removes
                // it.
                if (Handler == null) return true;

                Current += delta;
                if (Current >= Interval)
                {
                    // The handler receives the elapsed time since its last call, not the interval:
                    // with an interval of 0.5 and steps of 0.2, it fires on the third step with
                    // 0.6.
                    Handler(Current);
                    // Any overshoot is discarded, so the next call waits a full interval again.
                    Current = 0;
                    Count++;
                }
                // With Loop set to 1, the first firing ends the tick, which is how a delay call
                // runs only once.
                return Loop > 0 && Count >= Loop;
            }
        }
    }
}
