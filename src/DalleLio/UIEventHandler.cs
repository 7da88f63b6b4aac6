/*
 * Click receiver for Unity's event system: a directly assigned ClickHandler takes the click alone;
 * otherwise the click goes to the nearest UINodeView on this object or its parents, if any.
 * ClickEvent, ExtraData and Args ride along for the handler.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace DalleLio
{
    /// <summary>
    /// 可点击的控件。点击时先交给自己的 ClickHandler，没有则交给最近的上层 UINodeView
    /// </summary>
    public class UIEventHandler : MonoBehaviour, IPointerClickHandler
    {
        public string ClickEvent;
        public string ExtraData;
        public object Args;
        public Action<UIEventHandler> ClickHandler;

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (ClickHandler != null)
            {
                ClickHandler(this);
                return;
            }
            var view = GetComponentInParent<UINodeView>();
            if (view != null) view.OnClick(this);
        }
    }
}
