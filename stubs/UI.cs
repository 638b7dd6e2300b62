// Stand-in for the Unity engine's UI, events and event system, not Unity's code. Nothing is
// drawn; the host delivers taps through Host.Click.
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI {
    public class Graphic : MonoBehaviour {
        public Color color = new Color(1f, 1f, 1f, 1f);
        public bool raycastTarget = true;
        public Material material;
    }

    public class Image : Graphic {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Text : Graphic {
        public string text = "";
    }

    public class Button : MonoBehaviour, IPointerClickHandler {
        public UnityEvent onClick = new UnityEvent();

        /// <summary>
        /// Fires whenever the button is active and enabled, since there is no interactable switch,
        /// unlike Unity's Button.
        /// </summary>
        public void OnPointerClick(PointerEventData _eventData) {
            if (isActiveAndEnabled) onClick.Invoke();
        }
    }
}

namespace UnityEngine.Events {
    public delegate void UnityAction();

    public class UnityEvent {
        private readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction _call) => listeners.Add(_call);
        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke() {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.EventSystems {
    public interface IPointerClickHandler {
        void OnPointerClick(PointerEventData _eventData);
    }

    public class PointerEventData {
        public Vector2 position;
    }
}
