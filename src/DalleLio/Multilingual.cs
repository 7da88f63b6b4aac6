/*
 * Text table keyed by numeric id; a missing id falls back to its own digits, e.g. GetText(1001)
 * returns "1001" until SetText(1001, ...) is called, and later SetText calls overwrite earlier
 * text.
 */
using System.Collections.Generic;

namespace DalleLio
{
    /// <summary>
    /// 多语言文本，按文本ID取，没有的返回ID
    /// </summary>
    public static class Multilingual
    {
        private static Dictionary<long, string> mTexts = new Dictionary<long, string>();

        public static void SetText(long id, string text)
        {
            mTexts[id] = text;
        }

        public static string GetText(long id)
        {
            string text;
            return mTexts.TryGetValue(id, out text) ? text : id.ToString();
        }
    }
}
