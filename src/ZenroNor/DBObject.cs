/*
 * Config record parsed from JSON. Parse reads the identity fields and a list of named, typed
 * variables that GetVariable later returns as typed values. Each record also keeps a pool of
 * runtime objects made from it. PopRuntime reuses a pooled object or creates one through
 * DBObjectRuntime.Create, and DBObjectRuntime.Recycle hands it back through PushRuntime.
 * DBVariable and DBArrayVariable let a variable's text hold a nested record or an array of
 * records.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

using IxneNo.Core;
using LitJson;

namespace ZenroNor
{
    public class DBObject
    {
        private Dictionary<string, IVariable> mVariables = new Dictionary<string, IVariable>();
        /// <summary>
        /// ConcurrentStack lets several threads push and pop on one pool.
        /// </summary>
        private ConcurrentStack<DBObjectRuntime> mPool = new ConcurrentStack<DBObjectRuntime>();
        public int ConfigId { get; private set; }
        public string ConfigName { get; private set; }
        public string Type { get; private set; }
        public string Comments { get; private set; }
        public T PopRuntime<T>() where T : DBObjectRuntime
        {
            // The count check only skips TryPop on an empty pool. If another thread empties it
            // first, TryPop fails and a new object is created instead.
            if (mPool.Count > 0)
            {
                DBObjectRuntime o;
                if (mPool.TryPop(out o))
                {
                    // A pooled object only gets a new Gid here; SuperCreate and OnCreate do not
                    // run again. The as cast gives null when the object is not a T.
                    o.Enable(this);
                    return o as T;
                }
            }
            return DBObjectRuntime.Create<DBObjectRuntime>(this) as T;
        }
        public void PushRuntime(DBObjectRuntime o)
        {
            // Past 10000 pooled objects, the object is not pooled and an error is logged.
            if (mPool.Count < 10000)
            {
                mPool.Push(o);
            }
            else
            {
                GDebug.LogError(o.GetType().Name + " 对象池中的对象数量已经超过10000");
            }
        }
        public T GetVariable<T>(string name, T defaultValue = default(T))
        {
            IVariable variable = GetVariable(name);
            if (variable != null)
            {
                if (variable.GetValue() != null)
                {
                    // Missing names and null values give defaultValue; a stored value of another
                    // type makes this cast throw.
                    return (T)variable.GetValue();
                }
            }
            return defaultValue;
        }
        private IVariable GetVariable(string name)
        {
            IVariable variable = null;
            if (mVariables.TryGetValue(name, out variable))
            {
                return variable;
            }
            else return null;
        }
        public void Parse(JsonData jsonData)
        {
            try
            {
                // If a header field fails, the stack trace is logged and that field and the ones
                // after it stay unset. Variables are still read.
                ConfigId = (int)jsonData["ConfigId"];
                ConfigName = (string)jsonData["ConfigName"];
                Type = (string)jsonData["Type"];
                Comments = (string)jsonData["Comments"];
            }
            catch (Exception e)
            {
                GDebug.Log(e.StackTrace);
            }

            var variables = jsonData["Variables"];
            if (variables != null && variables.IsArray)
            {
                for (int iVariable = 0; iVariable < variables.Count; ++iVariable)
                {
                    var item = variables[iVariable];
                    var v = new Variable();
                    v.Name = (string)item["Name"];
                    v.Type = (string)item["Type"];
                    v.Value = (string)item["Value"];
                    // A repeated variable name makes Dictionary.Add throw.
                    mVariables.Add(v.Name, IVariable.Create(v));
                }
            }
        }
        public static DBObject Create(string jsonData)
        {
            var db = new DBObject();
            db.Parse(JsonMapper.ToObject(jsonData));
            return db;
        }
        public static DBObject Create(JsonData jsonData)
        {
            var db = new DBObject();
            db.Parse(jsonData);
            return db;
        }
    }
    public class DBVariable : Variable<DBObject>
    {
        protected override void OnDeserialize()
        {
            Value = DBObject.Create(mVariable.Value);
        }
    }
    public class DBArrayVariable : Variable<FastArray<DBObject>>
    {
        protected override void OnDeserialize()
        {
            var array = JsonMapper.ToObject(mVariable.Value);
            if (array != null && array.IsArray)
            {
                var count = array.Count;
                var list = new FastArray<DBObject>(count);
                for (int ielem = 0; ielem < count; ++ielem)
                {
                    list.Add(DBObject.Create(array[ielem]));
                }
                Value = list;
            }
            else
            {
                // A value that is not a JSON array gives an empty array rather than null.
                Value = new FastArray<DBObject>(0);
            }
        }
    }
}
