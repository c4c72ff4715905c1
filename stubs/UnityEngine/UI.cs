// Stand-in for the Unity engine's UI components (UnityEngine.UI): plain state holders. Graphic marks a drawn part,
// Image a clamped fillAmount and a sprite, Text a string, Selectable an interactable flag and a target graphic,
// Slider a value clamped to minValue..maxValue. Nothing is laid out, drawn or hit-tested; no events are raised.
namespace UnityEngine
{
    // Stand-in for a sprite asset: a named object only, no texture.
    public class Sprite : Object
    {
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : Behaviour
    {
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        float _fillAmount = 1f;

        public Sprite sprite;

        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = Mathf.Clamp01(value); }
        }
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
    }

    public class Button : Selectable
    {
    }

    public class Slider : Selectable
    {
        float _value, _min, _max = 1f;

        public float minValue
        {
            get { return _min; }
            set { _min = value; this.value = _value; }
        }

        public float maxValue
        {
            get { return _max; }
            set { _max = value; this.value = _value; }
        }

        public float value
        {
            get { return _value; }
            set { _value = Mathf.Clamp(value, _min, _max); }
        }
    }
}
