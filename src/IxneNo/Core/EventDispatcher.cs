/*
 * Dispatches events by eEvent id. Each id gets one EventListener, created on the first AddListener
 * and kept for the dispatcher's lifetime, which holds its handlers in the order they were added.
 * SendEvent for an id with no listener does nothing. Handlers may add or remove handlers while an
 * event is being sent. RemoveListeners empties every handler list but keeps the listener objects.
 */
using System;
using System.Collections.Generic;

namespace IxneNo.Core
{
    public class EventDispatcher : IEventDispatcher
    {
        private FastArray<EventListener> mListeners = new FastArray<EventListener>(1);
        /// <summary>
        /// 根据事件Id查找监听器
        /// </summary>
        private EventListener FindListener(eEvent eventName)
        {
            var listeners = mListeners;
            var ename = (int)eventName;
            // A linear search by the enum's integer value; the cost grows with the number of
            // distinct events ever listened to.
            for (int i = 0, length = mListeners.Count; i < length; i++)
            {
                var item = listeners[i];
                if (item != null && ename == item.Id)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// 内部类，用于处理监听回调
        /// </summary>
        private class EventListener
        {
            public eEvent Name { get; private set; }
            public int Id { get; private set; }
            private FastArray<EventHandler> mHandlers = new FastArray<EventHandler>(1);
            // Dispatch depth; slots are not compacted while a dispatch walks them.
            private int mDispatching;
            public EventListener(eEvent name)
            {
                Id = (int)name;
                Name = name;
            }

            public bool AddHandler(EventHandler handler)
            {
                // Duplicate registration is logged and refused, so AddListener returns false and
                // the handler still runs once per event.
                if (mHandlers.Contains(handler))
                {
                    GDebug.LogError("重复添加EventHandler--->" + handler.Method.Name);
                    return false;
                }

                mHandlers.Add(handler);
                return true;
            }
            public void RemoveHandler(EventHandler handler)
            {
                if (mHandlers.Remove(handler) && mDispatching == 0)
                {
                    // Removal may leave null slots, which are compacted here, or after the
                    // dispatch that is running.
                    mHandlers.RemoveNullItems();
                }
            }
            public void HandleEvent(object args)
            {
                var handlers = mHandlers;
                // Count is read once, so handlers added during this dispatch first run on the next
                // SendEvent.
                int length = handlers.Count;
                if (length > 0)
                {
                    EventHandler handler;
                    mDispatching++;
                    for (int i = 0; i < length; i++)
                    {
                        handler = handlers[i];
                        if (handler != null)
                        {
                            handler.Invoke(args);
                        }
                    }
                    // Compacts slots emptied by handlers removed during dispatch.
                    if (--mDispatching == 0) handlers.RemoveNullItems();
                }
            }
            public void Clear()
            {
                mHandlers.Clear();
            }
        }

        public bool AddListener(eEvent eventName, EventHandler handler)
        {
            var target = FindListener(eventName);
            if (target == null)
            {
                target = new EventListener(eventName);
                mListeners.Add(target);
            }
            // False when the handler is already registered for this event.
            return target.AddHandler(handler);
        }
        public void RemoveListener(eEvent eventName, EventHandler handler)
        {
            var target = FindListener(eventName);
            if (target != null)
            {
                // Events with no listener are ignored.
                target.RemoveHandler(handler);
            }
        }
        public void SendEvent(eEvent eventName, object args = null)
        {
            var target = FindListener(eventName);
            if (target != null)
            {
                target.HandleEvent(args);
            }
        }

        public void RemoveListeners()
        {
            var array = mListeners;
            var count = array.Count;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    // Clears handlers only; the listener objects stay, and later AddListener calls
                    // reuse them.
                    array[i].Clear();
                }
            }
        }
    }
}
