/*
 * Tab page view that keeps its tab button and closes by deactivating its node.
 */
using IxneNo.Core;

namespace DalleLio
{
    public class UITabView : UIBase
    {
        public UITabButton TabButton;
        public sealed override bool IsTabView => true;

        public void Close()
        {
            Node.SetActive(false);
        }
    }
}
