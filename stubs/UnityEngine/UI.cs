// Part of the plain Unity stand-in (not Unity's code): stands in for Unity's UI as plain holders: Canvas,
// UnityEngine.Events (UnityAction, UnityEvent) and UnityEngine.UI (Graphic, Text, Image, Selectable, Button).
// Nothing is drawn or hit-tested; a click is pressing a button in code: button.onClick.Invoke().
using System.Collections.Generic;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { if (call != null) listeners.Add(call); }

        /// <summary>Calls every listener in the order they were added (a listener added meanwhile waits for the next call).</summary>
        public void Invoke()
        {
            foreach (UnityAction a in listeners.ToArray()) a();
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public abstract class Graphic : MonoBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public virtual string text { get; set; } = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }
}
