/*
 * Holds a window to open, a DontReturn flag and two tab indices that default to 0.
 */
#region

using IxneNo.Core;

#endregion

namespace DalleLio
{
    public class TabWindowRequest
    {
        public eUIWindow Name;
        public bool DontReturn;
        public int Tab1;
        public int Tab2;

        public TabWindowRequest(eUIWindow name, bool dontReturn, int tab1 = 0, int tab2 = 0)
        {
            Name = name;
            Tab1 = tab1;
            Tab2 = tab2;
            DontReturn = dontReturn;
        }
    }
}
