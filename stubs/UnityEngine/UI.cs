// Stand-in for Unity's engine (UnityEngine.UI and UnityEngine.Events): Text, Slider, Dropdown and their events.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> m_listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => m_listeners.Add(call);
        public void RemoveAllListeners() => m_listeners.Clear();
        /// <summary>Calls the listeners there were when it began; one added meanwhile waits for the next call.</summary>
        public void Invoke(T0 arg0) { foreach (var l in m_listeners.ToArray()) l(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.black;
    }

    public class Slider : Behaviour
    {
        float m_value;
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        /// <summary>Setting a new value calls the listeners, as moving the slider does.</summary>
        public float value { get => m_value; set { if (m_value == value) return; m_value = value; onValueChanged.Invoke(value); } }
    }

    public class Dropdown : Behaviour
    {
        public class OptionData { public string text; }
        public class DropdownEvent : UnityEvent<int> { }
        int m_value;
        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        /// <summary>Choosing another option calls the listeners, as the player's pick does.</summary>
        public int value { get => m_value; set { if (m_value == value) return; m_value = value; onValueChanged.Invoke(value); } }
        public void RefreshShownValue() { }
    }
}
