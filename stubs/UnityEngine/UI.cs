// Stand-in for UnityEngine.Events (UnityEvent, UnityAction) and UnityEngine.UI (Graphic, Image, Button).
using System;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    // Listeners are one immutable delegate chain, so Invoke calls the listeners present when it started.
    [Serializable]
    public abstract class UnityEventBase
    {
        // A cloned object gets its own event with the listeners the original had then.
        internal UnityEventBase Copy() => (UnityEventBase)MemberwiseClone();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        private UnityAction _calls;

        public void AddListener(UnityAction call) => _calls += call;
        public void RemoveListener(UnityAction call) => _calls -= call;
        public void Invoke() => _calls?.Invoke();
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        private UnityAction<T0, T1> _calls;

        public void AddListener(UnityAction<T0, T1> call) => _calls += call;
        public void RemoveListener(UnityAction<T0, T1> call) => _calls -= call;
        public void RemoveAllListeners() => _calls = null;
        public void Invoke(T0 arg0, T1 arg1) => _calls?.Invoke(arg0, arg1);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
        private float _fillAmount = 1;

        public float fillAmount
        {
            get => _fillAmount;
            set => _fillAmount = Mathf.Clamp01(value);
        }
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new();
        public bool interactable { get; set; } = true;

        // Host API: a pointer click, which only an active, enabled, interactable button takes.
        public void Click()
        {
            if (isActiveAndEnabled && interactable) onClick.Invoke();
        }
    }
}
