// Stand-in for the Unity engine (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems): UI widgets that hold their values, events, event system.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase
    {
        internal readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void RemoveAllListeners()
        {
            lock (_listeners) _listeners.Clear();
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            lock (_listeners) _listeners.Add(call);
        }

        // Calls the listeners in the order they were added (a listener may change the list meanwhile).
        public void Invoke()
        {
            UnityAction[] calls;
            lock (_listeners) calls = _listeners.ToArray();
            foreach (var call in calls) call?.Invoke();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    // Nothing is under the pointer unless the host says so (EngineHost.PointerOverUI).
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        void OnEnable()
        {
            current = this;
        }

        void OnDisable()
        {
            if (current == this) current = null;
        }

        public bool IsPointerOverGameObject() => EngineHost.PointerOverUI;
        public bool IsPointerOverGameObject(int pointerId) => EngineHost.PointerOverUI;

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            if (EngineHost.PointerOverUI) raycastResults.Add(new RaycastResult());
        }
    }

    public class BaseEventData
    {
        internal readonly EventSystem eventSystem;

        public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        float _fillAmount = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get => _fillAmount;
            set => _fillAmount = Mathf.Clamp(value, 0f, 1f);
        }
    }

    public class Text : MaskableGraphic
    {
        string _text = "";

        public string text
        {
            get => _text;
            set => _text = value ?? "";
        }

        public int fontSize { get; set; } = 14;

        // Layout estimate: half a font size per character, 1.2 font sizes per line.
        public float preferredWidth => _text.Split('\n').Max(line => line.Length) * fontSize * 0.5f;
        public float preferredHeight => _text.Split('\n').Length * fontSize * 1.2f;
    }

    public class Selectable : UIBehaviour
    {
        Image _image;

        // As Unity's Selectable.Awake: without a target graphic set, the Image on the same object is used.
        public Image image
        {
            get
            {
                if (!_image && (object)gameObject != null) _image = GetComponent<Image>();
                return _image;
            }
            set => _image = value;
        }

        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public bool isOn { get; set; }
    }

    public class Slider : Selectable
    {
        float _value, _maxValue = 1f;

        public float maxValue
        {
            get => _maxValue;
            set
            {
                _maxValue = value;
                this.value = _value;
            }
        }

        // Raised when the value changes, as Unity's slider does; the scene wires its listeners.
        public Events.UnityEvent onValueChanged { get; } = new Events.UnityEvent();

        // Kept between 0 and maxValue, as Unity's slider does.
        public float value
        {
            get => _value;
            set
            {
                float old = _value;
                _value = Mathf.Clamp(value, 0f, _maxValue);
                if (_value != old) onValueChanged.Invoke();
            }
        }
    }

    public class Scrollbar : Selectable
    {
        float _value;

        public float value
        {
            get => _value;
            set => _value = Mathf.Clamp(value, 0f, 1f);
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text { get; set; }
        }

        int _value;
        List<OptionData> _options = new List<OptionData>();

        public List<OptionData> options
        {
            get => _options;
            set => _options = value ?? new List<OptionData>();
        }

        // Kept within the options, as Unity's dropdown does.
        public int value
        {
            get => _value;
            set => _value = System.Math.Max(0, System.Math.Min(value, _options.Count - 1));
        }
    }

    public class InputField : Selectable
    {
        public enum ContentType
        {
            Standard = 0,
            Name = 5,
            EmailAddress = 6,
        }

        string _text = "";

        public string text
        {
            get => _text;
            set => _text = value ?? "";
        }

        public ContentType contentType { get; set; }
        public Graphic placeholder { get; set; }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
    }
}

namespace UnityEngine.UI.Extensions
{
    // Imported by some scripts; no type from it is used.
    internal static class NamespacePlaceholder
    {
    }
}

namespace UnityEngine.SceneManagement
{
    // Imported by some scripts; no type from it is used.
    internal static class NamespacePlaceholder
    {
    }
}
