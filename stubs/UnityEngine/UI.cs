// Stand-in for the Unity engine (not Unity): UnityEngine.Events, UnityEngine.UI, UnityEngine.EventSystems
// and TextMeshPro, as far as the game's windows use them. Nothing is drawn; the host reads the texts.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events {
    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase {
        readonly List<Action> listeners = new List<Action>();
        public void AddListener(Action call) => listeners.Add(call);
        public void RemoveListener(Action call) => listeners.Remove(call);
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
    }

    public class UnityEvent<T0> : UnityEventBase {
        readonly List<Action<T0>> listeners = new List<Action<T0>>();
        public void AddListener(Action<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg) { foreach (var l in listeners.ToArray()) l(arg); }
    }
}

namespace UnityEngine.EventSystems {
    public class PointerEventData { }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI {
    using UnityEngine.Events;

    public class Graphic : Behaviour {
        public Color color = Color.white;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Image : Graphic {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Text : Graphic {
        public string text = "";
    }

    public class Selectable : Behaviour {
        public bool interactable = true;
    }

    public class Button : Selectable {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool state;
        /// <summary>A change raises onValueChanged.</summary>
        public bool isOn {
            get => state;
            set { if (state == value) return; state = value; onValueChanged.Invoke(value); }
        }
    }

    public class ScrollRect : Behaviour {
        public RectTransform content;
        /// <summary>
        /// A plain field here: setting it moves no content, unlike Unity, where it scrolls the
        /// content to that position.
        /// </summary>
        public float horizontalNormalizedPosition;
    }

    public static class LayoutRebuilder {
        /// <summary>
        /// Empty body: no layout is computed, whereas Unity recalculates the layout of the root and
        /// its children at once.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}

namespace TMPro {
    using UnityEngine;

    public enum TextAlignmentOptions { TopLeft = 257, TopRight = 260 }

    public class TMP_Text : Behaviour {
        public string text = "";
        public Color color = Color.white;
        public TextAlignmentOptions alignment;
        public float alpha { get => color.a; set => color = new Color(color.r, color.g, color.b, value); }
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class TextMeshPro : TMP_Text { }
    public class TextMeshProUGUI : TMP_Text { }
}

// Named in a using only.
namespace UnityEngine.Assertions { public static class Assert { } }
