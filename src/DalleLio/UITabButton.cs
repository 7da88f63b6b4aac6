/*
 * Tab button that stores its tab page's view name and resource; SetState only records the Selected
 * flag.
 */
namespace DalleLio
{
    /// <summary>
    /// 页签按钮，记录页签视图名和资源
    /// </summary>
    public class UITabButton : UIEventHandler
    {
        public string ViewName;
        public string ViewResName;
        public string ViewResBundle;

        public bool Selected { get; private set; }

        public void SetState(bool selected)
        {
            Selected = selected;
        }
    }
}
