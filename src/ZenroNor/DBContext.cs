/*
 * Context that owns a runtime data object: SetDBObject stores it and then calls the DBAwake hook,
 * and recycling recycles the data before the base context.
 */
using IxneNo.Core;

namespace ZenroNor
{
    public class DBContext<T> : BaseContext where T : DBObjectRuntime
    {
        public T Data { get; private set; }

        public int ConfigId => Data.ConfigId;
        public string ConfigName => Data.ConfigName;

        protected override void SuperRecycle()
        {
            // Data is cleared after Recycle, so a second recycle does not touch it again.
            if (Data != null)
            {
                Data.Recycle();
                Data = null;
            }
            base.SuperRecycle();
        }

        public void SetDBObject(T data)
        {
            Data = data;
            DBAwake();
        }

        protected virtual void DBAwake() { }
    }
}
