// A plain stand-in for Unity's UI and TextMeshPro, which can't run here: buttons, sliders, texts and
// dropdowns keep what is set on them and draw nothing; a click is the start calling onClick.Invoke.
using System;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        private Action calls;

        public void AddListener(Action call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }
}

namespace UnityEngine.UI
{
    public class Button : Component
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }

    public class Slider : Component
    {
        public float value;
    }
}

namespace UnityEngine.Diagnostics
{
    // Only here so that the namespace exists for the files that name it.
    internal static class Utils { }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Component
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text { }

    /// <summary>Its value is the index of the pick, or -1 while a placeholder shows.</summary>
    public class TMP_Dropdown : UnityEngine.Component
    {
        public int value;
    }

    /// <summary>An input field passes each typed character through this, and shows the text it leaves.</summary>
    public abstract class TMP_InputValidator
    {
        public abstract char Validate(ref string text, ref int pos, char ch);
    }
}
