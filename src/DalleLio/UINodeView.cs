/*
 * View on a UI prefab root that receives clicks forwarded by UIEventHandler children without a
 * handler of their own. Only one handler is kept: registering replaces the previous one, and
 * clicks are dropped while none is registered.
 */
using System;

namespace DalleLio
{
    /// <summary>
    /// 界面预制体的视图组件，其下没有自己的处理函数的UIEventHandler点击都交给这里注册的函数
    /// </summary>
    public class UINodeView : NodeView
    {
        private Action<UIEventHandler> mClickHandler;

        public void RegisterClickHandler(Action<UIEventHandler> handler)
        {
            mClickHandler = handler;
        }

        public void UnRegisterClickHandler()
        {
            mClickHandler = null;
        }

        public void OnClick(UIEventHandler sender)
        {
            if (mClickHandler != null) mClickHandler(sender);
        }
    }
}
