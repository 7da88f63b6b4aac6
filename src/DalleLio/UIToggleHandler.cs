/*
 * Forwards a Unity UI Toggle's value changes to ClickHandler, passing this component rather than
 * the new value. Target falls back to a Toggle on the same object, and the listener is attached
 * once in Awake, so a Target assigned later is not hooked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DalleLio
{
    /// <summary>
    /// 监听 Toggle 的值变化并回调 ClickHandler
    /// </summary>
    public class UIToggleHandler : MonoBehaviour
    {
        public string ClickEvent;
        public Toggle Target;
        public Action<UIToggleHandler> ClickHandler;

        private void Awake()
        {
            if (Target == null) Target = GetComponent<Toggle>();
            if (Target != null) Target.onValueChanged.AddListener(OnValueChanged);
        }

        private void OnValueChanged(bool isOn)
        {
            if (ClickHandler != null) ClickHandler(this);
        }
    }
}
