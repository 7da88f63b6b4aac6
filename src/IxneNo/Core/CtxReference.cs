/*
 * Holds an IGid object together with the Gid it had when Reset was called, and stops returning the
 * object once its Gid differs, for example after it is cleared or reissued.
 */
namespace IxneNo.Core
{
    public class CtxReference<T> where T : IGid
    {
        public string Gid { get; private set; }
        private T mReference;
        public T Reference
        {
            get
            {
                if (mReference != null)
                {
                    // Once cleared, the reference stays cleared even if the Gid later matches
                    // again; Reset is needed to rebind it.
                    if (mReference.Gid != Gid)
                    {
                        mReference = default;
                    }
                }
                return mReference;
            }
        }

        public void Reset(T ctx = default)
        {
            if (ctx == null || ctx.Gid == null)
            {
                Gid = null;
                mReference = default;
            }
            else
            {
                Gid = ctx.Gid;
                mReference = ctx;
            }
        }

        public CtxReference(T target = default)
        {
            Reset(target);
        }
    }
}
