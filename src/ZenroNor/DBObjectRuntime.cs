/*
 * Base for every runtime object built from a DBObject record. Create picks the concrete class from
 * the record's Type name, then runs Enable, SuperCreate and OnCreate in that order. Recycle clears
 * the Gid, runs OnRecycle and returns the object to its record's pool, from which
 * DBObject.PopRuntime reuses it with only Enable. A non-null Gid marks a live object. Helpers read
 * the record's variables and fill lists with runtime objects popped from nested records.
 */
using System;
using System.Collections.Generic;

using IxneNo.Core;

namespace ZenroNor
{
    public class DBObjectRuntime : IGid
    {
        /// <summary>
        /// Shared by all instances and bumped with Interlocked, so each Enable gets a distinct id
        /// even across threads.
        /// </summary>
        private static long GID = 0;
        private DBObject mData;
        public bool Destroyed { get => Gid == null; }
        public int ConfigId { get => mData.ConfigId; }
        public string Gid { get; private set; }
        public string ConfigName { get => mData.ConfigName; }
        public string Comments { get => mData.Comments; }

        public static T Create<T>(DBObject data) where T : DBObjectRuntime
        {
            if (data == null) return null;

            T o = null;
            // Type.GetType resolves a plain full name only for types in the calling assembly or
            // mscorlib. Unresolved names fall back to the base class with a warning.
            Type refType = Type.GetType(data.Type);
            if (refType == null)
            {
                GDebug.LogWarning("没有注册DB类型->" + data.Type);
                refType = typeof(DBObjectRuntime);
            }
            o = (T)Activator.CreateInstance(refType);
            if (o != null)
            {
                // mData is set before Enable, because Enable only assigns a Gid when the passed
                // record equals mData.
                o.mData = data;
                o.Enable(data);
                o.SuperCreate();
                o.OnCreate();
            }
            return o;
        }
        public static void RecycleDBArray<T>(List<T> list) where T : DBObjectRuntime
        {
            if (list != null && list.Count > 0)
            {
                foreach (var item in list)
                {
                    item.Recycle();
                }
                list.Clear();
            }
        }
        public static void RecycleFastDBArray<T>(FastArray<T> list) where T : DBObjectRuntime
        {
            if (list != null)
            {
                var count = list.Count;
                if (count > 0)
                {
                    T item;
                    for (int i = 0; i < count; ++i)
                    {
                        item = list[i];
                        if (item != null)
                        {
                            item.Recycle();
                        }
                    }
                    list.Clear();
                }
            }
        }
        /// <summary>
        /// 激活对象
        /// </summary>
        /// <param name="data"></param>
        public void Enable(DBObject data)
        {
            if (mData == data && data != null)
            {
                Gid = System.Threading.Interlocked.Increment(ref GID).ToString();
            }
        }
        /// <summary>
        /// 回收对象
        /// </summary>
        public void Recycle()
        {
            // The null Gid guard makes a second Recycle a no-op, so an object never enters the
            // pool twice.
            if (Gid != null)
            {
                Gid = null;
                OnRecycle();
                mData.PushRuntime(this);
            }
        }

        protected virtual void SuperCreate()
        {
        }
        /// <summary>
        /// 重写对象创建时的逻辑
        /// </summary>
        protected virtual void OnCreate()
        {
        }
        /// <summary>
        /// 重写对象回收时的逻辑
        /// </summary>
        protected virtual void OnRecycle()
        {
        }

        public T GetVariable<T>(string name, T defaultValue = default(T))
        {
            return mData.GetVariable(name, defaultValue);
        }

        public T GetDBObjectRuntimeVariable<T>(string name) where T : DBObjectRuntime
        {
            var db = GetVariable<DBObject>(name);
            if (db != null)
            {
                return db.PopRuntime<T>();
            }
            return default(T);
        }
        public void FillFastDBArray<T>(string name, FastArray<T> list) where T : DBObjectRuntime
        {
            if (list != null)
            {
                list.Clear();
                var array = GetVariable<FastArray<DBObject>>(name);
                if (array != null)
                {
                    var count = array.Count;
                    for (int i = 0; i < count; ++i)
                    {
                        // A nested record whose Type is not a T adds null, because PopRuntime
                        // casts with as; a missing variable leaves the list empty.
                        list.Add(array[i].PopRuntime<T>());
                    }
                }
            }
        }
        public void FillDBArray<T>(string name, System.Collections.IList list) where T : DBObjectRuntime
        {
            if (list != null)
            {
                // Same filling as FillFastDBArray, but into any IList, such as a List<T>.
                list.Clear();
                var array = GetVariable<FastArray<DBObject>>(name);
                if (array != null)
                {
                    var count = array.Count;
                    for (int i = 0; i < count; ++i)
                    {
                        list.Add(array[i].PopRuntime<T>());
                    }
                }
            }
        }
    }
}
