// Stand-in for the Unity engine (not Unity's code): UI components hold their values; nothing is
// drawn. A click reaches the IPointerClickHandler components of a node, as the EventSystem would.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData { }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public virtual Color color { get => m_Color; set => m_Color = value; }
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Text : Graphic
    {
        [SerializeField] private string m_Text = "";

        public int fontSize = 14;
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        /// <summary>
        /// A width of character count times fontSize, not Unity's measure from the font's glyphs.
        /// </summary>
        public float preferredWidth => m_Text.Length * fontSize;
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp(value, 0, 1); }
    }

    public class InputField : Behaviour
    {
        public class OnChangeEvent : Events.UnityEvent<string> { }

        [SerializeField] private string m_Text = "";
        [NonSerialized] private OnChangeEvent mOnValueChanged = new OnChangeEvent();

        public OnChangeEvent onValueChanged => mOnValueChanged;

        public string text
        {
            get => m_Text;
            set
            {
                value ??= "";
                if (m_Text == value) return;
                m_Text = value;
                mOnValueChanged.Invoke(value);
            }
        }
    }

    public class Toggle : Behaviour, EventSystems.IPointerClickHandler
    {
        public class ToggleEvent : Events.UnityEvent<bool> { }

        [SerializeField] private bool m_IsOn;
        public ToggleGroup group;
        [NonSerialized] private ToggleEvent mOnValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged => mOnValueChanged;

        public bool isOn
        {
            get => m_IsOn;
            set => Set(value, true);
        }

        public void SetIsOnWithoutNotify(bool value) => Set(value, false);

        void Set(bool value, bool notify)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (value && group) group.TurnOffOthers(this);
            if (notify) mOnValueChanged.Invoke(value);
        }

        public void OnPointerClick(EventSystems.PointerEventData eventData)
        {
            // Only enabled is checked; Unity's Toggle also ignores a click when it is inactive in
            // the hierarchy or not interactable.
            if (!enabled) return;
            // In a group that allows no switch-off, clicking the toggle that is on keeps it on.
            if (isOn && group && !group.allowSwitchOff) return;
            isOn = !isOn;
        }
    }

    public class ToggleGroup : Behaviour
    {
        public bool allowSwitchOff;

        IEnumerable<Toggle> Members()
        {
            foreach (var t in transform.root.gameObject.GetComponentsInChildren<Toggle>(true))
                if (t.group == this) yield return t;
        }

        internal void TurnOffOthers(Toggle on)
        {
            // Others are switched off through isOn, so they notify even after
            // SetIsOnWithoutNotify, where Unity's group switches them off silently.
            foreach (var t in Members()) if (t != on) t.isOn = false;
        }

        public Toggle GetFirstActiveToggle()
        {
            foreach (var t in Members()) if (t.isOn && t.gameObject.activeInHierarchy) return t;
            return null;
        }
    }

    public class GraphicRaycaster : Behaviour { }
}
