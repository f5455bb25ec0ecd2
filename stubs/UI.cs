// Stand-in for Unity's events (UnityEngine.Events), its UI (UnityEngine.UI) and TextMeshPro
// (TMPro): a click is UnityEvent.Invoke; Image and the text are plain data. Not their code.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => _listeners.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in _listeners.ToArray())
                call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Image : Behaviour { }
}

namespace TMPro
{
    using UnityEngine;

    public class TextMeshProUGUI : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }
}
