// Stand-in for UnityEngine.Events and UnityEngine.UI (Unity can't be had here): events and the widgets the
// scenes use, with the state and handlers a tap, a typed text or a pick changes.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
                call();
        }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray())
                call(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    public class RawImage : MonoBehaviour
    {
        public Texture texture;
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class InputField : MonoBehaviour
    {
        private string value = "";
        public UnityEvent<string> onValueChanged = new UnityEvent<string>();

        public string text
        {
            get { return value; }
            set
            {
                if (this.value == value)
                    return;
                this.value = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Dropdown : MonoBehaviour
    {
        private int index;
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();

        public int value
        {
            get { return index; }
            set
            {
                // Any int is kept, unlike Unity's Dropdown, which clamps the value to its option
                // indices.
                if (index == value)
                    return;
                index = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
