// Stand-in for UnityEngine.UI.Button: onClick, invoked by a tap routed to it (see InputModule.cs) or by the host.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        [System.Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }
}
