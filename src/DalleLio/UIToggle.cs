/*
 * Toggle button whose on state is serialized so it can be preset in the inspector. A click flips
 * the state before the base click logic, so the handler already reads the new value.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace DalleLio
{
    /// <summary>
    /// 开关按钮，点击时切换状态再发出点击
    /// </summary>
    public class UIToggle : UIEventHandler
    {
        [SerializeField] private bool m_IsOn;

        public bool isOn => m_IsOn;

        public void Toggle(bool isOn)
        {
            m_IsOn = isOn;
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            Toggle(!m_IsOn);
            base.OnPointerClick(eventData);
        }
    }
}
