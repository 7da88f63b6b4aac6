using System;

namespace IxneNo.Core
{
    public class ObjectHelper
    {
        public static string GetEnumFullName(Enum e)
        {
            // For a value Left of type Dir this gives "Dir.Left".
            return e.GetType().Name + "." + e;
        }
    }
}
