// Stand-in for the engine's UI parts (UnityEngine.UI): Text, Image, Slider and Button hold their
// values for the host to show; nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = string.Empty;
    }

    public class Image : Behaviour
    {
        private float fill = 1f;

        public Sprite sprite;

        public float fillAmount
        {
            get => fill;
            set => fill = Mathf.Clamp01(value);
        }
    }

    public class Slider : Behaviour
    {
        private float current;

        public float value
        {
            get => current;
            set => current = Mathf.Clamp01(value);
        }
    }

    public class Button : Behaviour
    {
    }
}
