// Stand-in for Unity's UI (UnityEngine.UI), events (UnityEngine.Events) and event system
// (UnityEngine.EventSystems): the components keep their state; Button and Toggle take clicks that
// the host sends through IPointerClickHandler, ScrollRect moves its content when dragged.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> m_Calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { m_Calls.Add(call); }
        public void RemoveAllListeners() { m_Calls.Clear(); }
        public void Invoke() { foreach (var c in m_Calls.ToArray()) c(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
        public void Invoke(T0 arg0) { foreach (var c in m_Calls.ToArray()) c(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public Vector2 delta;
    }

    public class BaseInputModule : Behaviour { }
    public class StandaloneInputModule : BaseInputModule { }
    public class TouchInputModule : BaseInputModule { }

    public class EventSystem : Behaviour
    {
        public static EventSystem current { get; set; }

        public BaseInputModule currentInputModule { get { return GetComponent<BaseInputModule>(); } }

        /// <summary>True when the host's pointer is on the UI.</summary>
        public bool IsPointerOverGameObject() { return Input.pointerOverUI; }
        public bool IsPointerOverGameObject(int pointerId) { return Input.pointerOverUI; }

        void OnEnable() { current = this; }
    }

    public class EventTrigger : Behaviour
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
        /// <summary>The alpha that CrossFadeAlpha fades to (applied at once).</summary>
        public float crossFadeAlpha { get; private set; } = 1f;

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { crossFadeAlpha = alpha; }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }

        public void SetNativeSize()
        {
            if (sprite != null && transform is RectTransform rt) rt.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class Text : Graphic
    {
        static readonly Font s_Default = new Font { name = "Arial" };

        public string text { get; set; } = "";
        public Font font { get; set; } = s_Default;
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
    }

    public struct ColorBlock
    {
        public Color normalColor;
        public Color disabledColor;
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
        public ColorBlock colors { get; set; }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; private set; } = new ButtonClickedEvent();

        internal override void OnCloned()
        {
            base.OnCloned();
            onClick = new ButtonClickedEvent();
        }

        /// <summary>
        /// Unity's Button also ignores clicks from buttons other than the left one. It also ignores
        /// clicks when the object is not active and interactable in the hierarchy. Here only
        /// interactable and enabled are checked.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && enabled) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        bool m_IsOn;

        public ToggleEvent onValueChanged { get; private set; } = new ToggleEvent();

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && enabled) isOn = !isOn;
        }
    }

    /// <summary>Moves its content when dragged, within its bounds; the normalized position puts the content's left edge in the viewport.</summary>
    public class ScrollRect : Behaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content;
        public bool horizontal = true;

        /// <summary>
        /// The ScrollRect's own RectTransform serves as the viewport here, where Unity has a
        /// separate viewport field.
        /// </summary>
        RectTransform Viewport { get { return (RectTransform)transform; } }

        float Range { get { return content.sizeDelta.x - Viewport.sizeDelta.x; } }

        float ContentLeft { get { return content.localPosition.x - content.pivot.x * content.sizeDelta.x; } }

        float ViewportLeft { get { return -Viewport.pivot.x * Viewport.sizeDelta.x; } }

        public float horizontalNormalizedPosition
        {
            get { return Range == 0f ? 0f : (ViewportLeft - ContentLeft) / Range; }
            set
            {
                var p = content.localPosition;
                content.localPosition = new Vector3(p.x + (ViewportLeft - value * Range) - ContentLeft, p.y, p.z);
            }
        }

        public void OnBeginDrag(PointerEventData eventData) { }

        public void OnDrag(PointerEventData eventData)
        {
            if (!horizontal) return;
            content.localPosition = content.localPosition + new Vector3(eventData.delta.x, 0, 0);
            // The content stops hard at either bound and moves only horizontally, with no elastic
            // overshoot or inertia after release as Unity has by default. Dragging past the left
            // end, for example, leaves the normalized position at 0.
            horizontalNormalizedPosition = Mathf.Clamp(horizontalNormalizedPosition, 0f, 1f);
        }

        public void OnEndDrag(PointerEventData eventData) { }
    }
}
