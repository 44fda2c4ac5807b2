// Stand-in for the Unity engine (Unity is the host and is not rebuilt): UnityEvent, the UI components and the event-system types used for raycasts.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    // Listeners are called in order; an exception in one is logged and the rest still run.
    public abstract class UnityEventBase
    {
        internal List<Delegate> listeners = new List<Delegate>();

        internal void Call(Action<Delegate> invoke)
        {
            foreach (Delegate listener in listeners.ToArray())
            {
                try
                {
                    invoke(listener);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        // A copy for Instantiate: listeners on objects of the copied tree are bound to their copies.
        internal UnityEventBase CloneRemapped(Func<object, object> remap)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (Delegate listener in listeners)
            {
                object target = listener.Target;
                object mapped = target == null ? null : remap(target);
                copy.listeners.Add(ReferenceEquals(mapped, target) ? listener : Delegate.CreateDelegate(listener.GetType(), mapped, listener.Method));
            }
            return copy;
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            Call(listener => ((UnityAction<T0>)listener)(arg0));
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
    }

    public class PointerEventData
    {
        public Vector2 position { get; set; }

        public PointerEventData(EventSystem eventSystem)
        {
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
    }

    // Setting isOn to a new value fires onValueChanged; in a group, turning one on turns the others off
    // and the last one on stays on.
    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();

        [SerializeField]
        private bool m_IsOn;

        [SerializeField]
        private ToggleGroup m_Group;

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                {
                    return;
                }
                m_IsOn = value;
                if (m_Group != null && m_Group.isActiveAndEnabled && isActiveAndEnabled)
                {
                    if (m_IsOn || !m_Group.AnyTogglesOn())
                    {
                        m_IsOn = true;
                        m_Group.NotifyToggleOn(this);
                    }
                }
                // When turning off the last toggle of a group is refused, m_IsOn is forced back to
                // true and no event fires here; Unity still fires onValueChanged, with true. With
                // no allowSwitchOff, a group always acts like Unity's default, where it is off.
                if (m_IsOn == value)
                {
                    onValueChanged.Invoke(m_IsOn);
                }
            }
        }

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group != null)
                {
                    m_Group.UnregisterToggle(this);
                }
                m_Group = value;
                Register();
            }
        }

        private void Register()
        {
            if (m_Group != null && isActiveAndEnabled)
            {
                m_Group.RegisterToggle(this);
                if (m_IsOn)
                {
                    m_Group.NotifyToggleOn(this);
                }
            }
        }

        protected virtual void OnEnable()
        {
            Register();
        }

        protected virtual void OnDisable()
        {
            if (m_Group != null)
            {
                m_Group.UnregisterToggle(this);
            }
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        private readonly List<Toggle> toggles = new List<Toggle>();

        internal void RegisterToggle(Toggle toggle)
        {
            if (!toggles.Contains(toggle))
            {
                toggles.Add(toggle);
            }
        }

        internal void UnregisterToggle(Toggle toggle)
        {
            toggles.Remove(toggle);
        }

        /// <summary>
        /// There is no check that the toggle belongs to this group; Unity throws ArgumentException
        /// for a toggle that is not part of the group.
        /// </summary>
        public void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle other in toggles.ToArray())
            {
                if (other != toggle)
                {
                    other.isOn = false;
                }
            }
        }

        public bool AnyTogglesOn()
        {
            return toggles.Exists(t => t.isOn);
        }
    }

    // Setting text fires onValueChanged when it changes.
    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        public Graphic placeholder;
        public OnChangeEvent onValueChanged = new OnChangeEvent();

        [SerializeField]
        private string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? "";
                if (m_Text == value)
                {
                    return;
                }
                m_Text = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    // value is clamped to [minValue, maxValue]; a new value fires onValueChanged.
    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        public RectTransform handleRect;
        /// <summary>
        /// These are plain fields, so changing minValue or maxValue does not clamp value again as
        /// Unity's properties do, and there is no wholeNumbers rounding.
        /// </summary>
        public float minValue;
        public float maxValue = 1f;
        public SliderEvent onValueChanged = new SliderEvent();

        [SerializeField]
        private float m_Value;

        public float value
        {
            get { return m_Value; }
            set
            {
                float clamped = Mathf.Clamp(value, minValue, maxValue);
                if (m_Value == clamped)
                {
                    return;
                }
                m_Value = clamped;
                onValueChanged.Invoke(clamped);
            }
        }
    }

    // value selects one of options; captionText shows the selected option's text.
    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        public class DropdownEvent : UnityEvent<int>
        {
        }

        public Text captionText;
        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();

        [SerializeField]
        private int m_Value;

        public int value
        {
            get { return m_Value; }
            set
            {
                if (value == m_Value || options.Count == 0)
                {
                    return;
                }
                m_Value = Math.Max(0, Math.Min(value, options.Count - 1));
                RefreshShownValue();
                onValueChanged.Invoke(m_Value);
            }
        }

        protected virtual void Start()
        {
            RefreshShownValue();
        }

        public void RefreshShownValue()
        {
            // With no options the caption keeps its old text here; Unity sets it to an empty
            // string.
            if (captionText != null && m_Value >= 0 && m_Value < options.Count)
            {
                captionText.text = options[m_Value].text;
            }
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        /// <summary>
        /// A plain field that scrolls nothing; Unity's property reads and moves the content
        /// position.
        /// </summary>
        public float verticalNormalizedPosition = 1f;
    }

    /// <summary>
    /// Empty here, so nothing is sized or laid out, unlike Unity's ContentSizeFitter and
    /// VerticalLayoutGroup.
    /// </summary>
    public class ContentSizeFitter : MonoBehaviour
    {
    }

    public class VerticalLayoutGroup : MonoBehaviour
    {
    }

    // Hits every active descendant with a RectTransform whose rectangle (centre = position, size =
    // sizeDelta times lossyScale) holds the pointer, topmost (drawn last) first. Objects under a
    // CanvasGroup with blocksRaycasts off are not hit.
    public class GraphicRaycaster : MonoBehaviour
    {
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            List<GameObject> hits = new List<GameObject>();
            Collect(transform, eventData.position, hits);
            for (int i = hits.Count - 1; i >= 0; i--)
            {
                resultAppendList.Add(new RaycastResult { gameObject = hits[i] });
            }
        }

        private static void Collect(Transform parent, Vector2 point, List<GameObject> hits)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform child = parent.GetChild(i);
                if (!child.gameObject.activeSelf || child.gameObject.destroyed)
                {
                    continue;
                }
                // Any RectTransform can be hit here; Unity's raycaster only hits Graphic
                // components that have raycastTarget set.
                if (child is RectTransform && Contains((RectTransform)child, point) && !BlockedByGroup(child))
                {
                    hits.Add(child.gameObject);
                }
                Collect(child, point, hits);
            }
        }

        private static bool Contains(RectTransform rt, Vector2 point)
        {
            // The rectangle is centred on position whatever the pivot and anchors are; Unity tests
            // the real rect, which the pivot shifts.
            Vector3 centre = rt.position;
            Vector3 scale = rt.lossyScale;
            float halfWidth = Math.Abs(rt.sizeDelta.x * scale.x) / 2f;
            float halfHeight = Math.Abs(rt.sizeDelta.y * scale.y) / 2f;
            return point.x >= centre.x - halfWidth && point.x < centre.x + halfWidth
                && point.y >= centre.y - halfHeight && point.y < centre.y + halfHeight;
        }

        private static bool BlockedByGroup(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.blocksRaycasts)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
