/*
 * Shared lookup helpers. FindByConfigId scans a FastArray up to its Count, skips the null holes
 * left by removals, and returns the first item with a matching ConfigId, or null if none matches.
 */
namespace IxneNo.Core
{
    /// <summary>
    /// 一些公共的方法
    /// </summary>
    public class Common
    {
        public static T FindByConfigId<T>(FastArray<T> list, int configId) where T : ZenroNor.DBObjectRuntime
        {
            int count = list.Count;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    T item = list[i];
                    if (item != null)
                    {
                        if (item.ConfigId == configId)
                        {
                            return item;
                        }
                    }
                }
            }
            return default(T);
        }
    }
}
