// Stand-in for Unity's UI package (UnityEngine.UI): only the members that src/ and example/ call. Each
// of these is a component of its own GameObject; a Button's GameObject carries its Image too.
using System;

namespace UnityEngine.UI
{
    public class Button : Component
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public bool interactable = true;

        public Image image
        {
            get { return gameObject.GetComponent<Image>(); }
        }

        public class ButtonClickedEvent
        {
            private Action listeners;

            public void AddListener(Action call)
            {
                listeners += call;
            }

            public void Invoke()
            {
                if (listeners != null)
                    listeners();
            }
        }
    }

    public class Image : Component
    {
        public Color color;
        public Sprite sprite;
    }

    public class Text : Component
    {
        public string text;
        public Color color;
    }
}
