// Stand-in for Unity's UI: texts, images, buttons with their click events, canvas groups, scroll
// views and layout groups, as state only. Nothing is laid out or drawn.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        internal List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        /// <summary>
        /// Clears every listener in the list; Unity's RemoveAllListeners removes only listeners
        /// added at run time and keeps ones set in the Inspector, which this stub does not have.
        /// </summary>
        public void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
                call();
        }
    }
}

namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        public bool interactable = true;
        public float alpha = 1f;
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Text : MonoBehaviour
    {
        public string text = string.Empty;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Button : MonoBehaviour
    {
        public sealed class ButtonClickedEvent : UnityEvent, IInstanceCopy
        {
            object IInstanceCopy.Copy()
            {
                ButtonClickedEvent copy = new ButtonClickedEvent();
                copy.listeners.AddRange(listeners);
                return copy;
            }
        }

        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class ScrollRect : MonoBehaviour
    {
        public Vector2 velocity;
    }

    public class HorizontalLayoutGroup : MonoBehaviour { }

    public class VerticalLayoutGroup : MonoBehaviour { }

    public class LayoutElement : MonoBehaviour
    {
        public float preferredWidth;
    }
}
