// Stand-in for Unity's UI and event modules (UnityEngine.UI, UnityEngine.Events): the members the game calls.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        public void Invoke() { foreach (var c in calls.ToArray()) c(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);
        public void Invoke(T0 arg0) { foreach (var c in calls.ToArray()) c(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour { public Color color = new Color(1, 1, 1); }
    public class Image : Graphic { public Sprite sprite; }
    public class Text : Graphic { public string text = ""; }
    /// <summary>
    /// Never clamped here, whereas Unity's Slider clamps value to its range.
    /// </summary>
    public class Slider : MonoBehaviour { public float maxValue = 1, value; }

    public class Button : MonoBehaviour
    {
        /// <summary>
        /// Nothing in this class reads it, whereas Unity's Button ignores pointer clicks when not
        /// interactable.
        /// </summary>
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }
}
