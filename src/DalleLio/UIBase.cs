/*
 * Base UI view that calls InitCanvas, empty unless a subclass overrides it, before the base show
 * logic every time the view is shown.
 */
namespace DalleLio
{
    /// <summary>
    /// 界面视图基类，每次显示前初始化画布(排序)
    /// </summary>
    public class UIBase : BaseView
    {
        protected virtual void InitCanvas() { }

        protected override void NotifyShow()
        {
            InitCanvas();
            base.NotifyShow();
        }
    }
}
