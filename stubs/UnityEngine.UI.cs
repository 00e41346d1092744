// Stand-in for Unity's UnityEngine.UI: a Text that holds its string and a Button whose click runs
// its listeners.
using System;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text { get; set; }
    }

    public class Button : Behaviour
    {
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            private Action _listeners;

            public void AddListener(Action call) => _listeners += call;

            public void Invoke() => _listeners?.Invoke();
        }
    }
}
