// Stand-in for Unity's UI (UnityEngine.UI) and UnityEvent: the widgets keep the values set on them
// and raise their events; nothing is drawn or laid out.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public class UnityEvent<T0>
    {
        List<Action<T0>> m_Listeners = new List<Action<T0>>();
        public void AddListener(Action<T0> call) { m_Listeners.Add(call); }
        public void RemoveAllListeners() { m_Listeners.Clear(); }
        public void Invoke(T0 arg) { foreach (Action<T0> call in m_Listeners.ToArray()) call(arg); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = new Color(1, 1, 1, 1);
        public Material material;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
        public int fontSize = 14;
        public TextAnchor alignment;
        // No font is laid out: each character counts as half the font size wide.
        public float preferredWidth { get { return text.Length * fontSize * 0.5f; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public void SetNativeSize()
        {
            if (sprite != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class Outline : Behaviour
    {
        public Color effectColor = new Color(0, 0, 0, 0.5f);
        public Vector2 effectDistance = new Vector2(1, -1);
        public bool useGraphicAlpha = true;
    }

    public class InputField : Behaviour
    {
        public class SubmitEvent : Events.UnityEvent<string> { }
        public class OnChangeEvent : Events.UnityEvent<string> { }

        string m_Text = string.Empty;
        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();

        public string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? string.Empty;
                if (v == m_Text) return;
                m_Text = v;
                onValueChanged.Invoke(v);
            }
        }

        /// <summary>
        /// Empty: no field takes focus or opens a keyboard, as Unity's does.
        /// </summary>
        public void ActivateInputField() { }
    }

    public class ScrollRect : Behaviour
    {
        public class ScrollRectEvent : Events.UnityEvent<Vector2> { }
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
    }

    public class GridLayoutGroup : Behaviour
    {
        /// <summary>
        /// Empty: no children are positioned, unlike Unity's layout pass.
        /// </summary>
        public void SetLayoutVertical() { }
    }

    public class CanvasScaler : Behaviour { }
}
