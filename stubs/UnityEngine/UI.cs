// Stand-in for Unity UI (UnityEngine.UI) and UnityEvent: the widgets hold their data; the host presses buttons.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (UnityAction call in listeners.ToArray()) call(); }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Slider : Behaviour
    {
        /// <summary>
        /// A plain field in this stub, so any number is kept and nothing is notified; Unity's
        /// Slider.value is a property clamped to minValue..maxValue (0 to 1 by default) that raises
        /// onValueChanged.
        /// </summary>
        public float value;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : Behaviour
    {
        /// <summary>
        /// A plain field here; setting Unity's InputField.text raises onValueChanged, which this
        /// stub never does.
        /// </summary>
        public string text = "";
    }
}
