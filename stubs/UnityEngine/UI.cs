// Stand-in for Unity's UI (UnityEngine.UI): texts, images and buttons with their click event.
using System;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
        public Color color = Color.white;
    }

    public class Image : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Button : Component
    {
        public readonly ButtonClickedEvent onClick = new ButtonClickedEvent();
        /// <summary>
        /// Here the object's own Image; Unity's is the button's target graphic.
        /// </summary>
        public Image image => GetComponent<Image>();

        public class ButtonClickedEvent
        {
            Action calls;

            public void AddListener(Action call) => calls += call;
            public void Invoke() => calls?.Invoke();
        }
    }
}
