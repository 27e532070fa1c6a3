// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events):
// the components the game's screens use, holding their state. Nothing is drawn: the start prints
// the visible texts, and clicks reach a Button through its onClick.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
        internal abstract UnityEventBase CopyFor(Dictionary<object, object> map);

        // A listener bound to an object of a copied tree is bound to its copy, as Unity's persistent calls are.
        internal static D Rebind<D>(D d, Dictionary<object, object> map) where D : Delegate
        {
            return d.Target is Object o && map.TryGetValue(o, out object copy) ? (D)Delegate.CreateDelegate(typeof(D), copy, d.Method) : d;
        }
    }

    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> m_Calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { m_Calls.Add(call); }
        public void RemoveAllListeners() { m_Calls.Clear(); }
        public void Invoke() { foreach (UnityAction call in m_Calls.ToList()) call(); }
        internal override UnityEventBase CopyFor(Dictionary<object, object> map)
        {
            var copy = (UnityEvent)Activator.CreateInstance(GetType());
            copy.m_Calls.AddRange(m_Calls.Select(c => Rebind(c, map)));
            return copy;
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
        public void Invoke(T0 arg) { foreach (UnityAction<T0> call in m_Calls.ToList()) call(arg); }
        internal override UnityEventBase CopyFor(Dictionary<object, object> map)
        {
            var copy = (UnityEvent<T0>)Activator.CreateInstance(GetType());
            copy.m_Calls.AddRange(m_Calls.Select(c => Rebind(c, map)));
            return copy;
        }
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        /// <summary>
        /// Does nothing in this stub, unlike Unity, which recomputes the layout of all canvases.
        /// </summary>
        public static void ForceUpdateCanvases() { }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_Systems = new List<EventSystem>();
        public static EventSystem current { get { return s_Systems.LastOrDefault(); } }

        // Screens are not laid out here: the pointer is over a UI object only while the start clicks one.
        public static GameObject PointerOver;
        public bool IsPointerOverGameObject() { return PointerOver != null; }
        public bool IsPointerOverGameObject(int pointerId) { return PointerOver != null; }

        void OnEnable() { s_Systems.Add(this); }
        void OnDisable() { s_Systems.Remove(this); }
    }

    public class StandaloneInputModule : UIBehaviour { }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
        /// <summary>
        /// Empty in this stub, whereas Unity resizes the image's rect to its sprite's pixel size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor, disabledColor;
        public static ColorBlock defaultColorBlock
        {
            get { return new ColorBlock { normalColor = Color.white, disabledColor = Color.grey }; }
        }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public ColorBlock colors = ColorBlock.defaultColorBlock;
        public Graphic targetGraphic;
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        // A click, as the pointer's: only on an active, interactable button whose graphic is on (the pointer hits the
        // graphic); what a handler throws is reported, as the event system does, and the game goes on.
        public bool Click()
        {
            if (!isActiveAndEnabled || !interactable || targetGraphic != null && !targetGraphic.isActiveAndEnabled) return false;
            EventSystem.PointerOver = gameObject;
            try { onClick.Invoke(); } catch (Exception e) { PlayerLoop.Report(e); } finally { EventSystem.PointerOver = null; }
            return true;
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public float minValue = 0f, maxValue = 1f;
        public bool wholeNumbers;
        public SliderEvent onValueChanged = new SliderEvent();
        float m_Value;
        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp(wholeNumbers ? Mathf.Round(value) : value, minValue, maxValue);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool m_IsOn;
        public bool isOn
        {
            get { return m_IsOn; }
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable] public class OptionData { public string text; public OptionData() { } public OptionData(string text) { this.text = text; } }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        int m_Value;
        public int value
        {
            get { return m_Value; }
            // Stores any number in this stub, unlike Unity's Dropdown, which clamps the value to
            // the range of its options.
            set { if (m_Value == value) return; m_Value = value; onValueChanged.Invoke(value); }
        }
        public void AddOptions(List<string> labels) { options.AddRange(labels.Select(l => new OptionData(l))); }
    }

    public class InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        public SubmitEvent onEndEdit = new SubmitEvent();
        public Text textComponent;
        string m_Text = "";
        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; if (textComponent != null) textComponent.text = m_Text; }
        }
    }

    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, PreferredSize }
        public FitMode horizontalFit, verticalFit;
    }
}
