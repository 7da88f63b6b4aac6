/*
 * GM command row holding name and value input fields; a pointer click on the row passes the row
 * itself to ClickHandler, which reads both fields, and clicks are dropped while no handler is set.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DalleLio
{
    /// <summary>
    /// GM命令条目：命令名和参数输入框，点击时回调
    /// </summary>
    public class UIGMItem : MonoBehaviour, IPointerClickHandler
    {
        public InputField Name;
        public InputField Value;
        public Action<UIGMItem> ClickHandler;

        public void OnPointerClick(PointerEventData eventData)
        {
            if (ClickHandler != null) ClickHandler(this);
        }
    }
}
