// Stand-in for the Unity engine: UI components, event-system handler interfaces, UnityEvent.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;
        public Color color { get => m_Color; set => m_Color = value; }
        public bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";
        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public class Image : Graphic
    {
        [SerializeField] Sprite m_Sprite;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
    }

    public class Selectable : MonoBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [SerializeField] UnityEvent m_OnClick = new UnityEvent();
        public UnityEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && enabled && gameObject.ActiveInHierarchy) m_OnClick.Invoke();
        }
    }

    public class InputField : Selectable
    {
        [SerializeField] string m_Text = "";
        [SerializeField] Text m_TextComponent;
        public Text textComponent { get => m_TextComponent; set => m_TextComponent = value; } // stand-in only
        /// <summary>
        /// Setting text here only copies it to the text component, while Unity's InputField also
        /// raises onValueChanged, which this stub lacks.
        /// </summary>
        public string text { get => m_Text; set { m_Text = value ?? ""; if (m_TextComponent) m_TextComponent.text = m_Text; } }
    }

    public class ScrollRect : MonoBehaviour
    {
        [SerializeField] float m_Vertical = 1f;
        public float verticalNormalizedPosition { get => m_Vertical; set => m_Vertical = Math.Clamp(value, 0f, 1f); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }

    public class PointerEventData
    {
        public GameObject pointerEnter;
        public PointerEventData() { } // stand-in only: Unity's takes an EventSystem
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class UnityEvent
    {
        /// <summary>
        /// Holds only listeners added at runtime, and this stub has no RemoveListener or
        /// RemoveAllListeners, unlike Unity's UnityEvent.
        /// </summary>
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() { foreach (var c in calls.ToArray()) c(); }

        // Listeners aimed at objects inside an instantiated hierarchy are re-aimed at the copies.
        internal UnityEvent Clone(Dictionary<Object, Object> map)
        {
            var e = new UnityEvent();
            foreach (var c in calls)
                e.calls.Add(c.Target is Object o && map.TryGetValue(o, out var m) ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), m, c.Method) : c);
            return e;
        }
    }
}
