// Stand-in for the Unity engine: the uGUI widgets (UnityEngine.UI) and RectTransform: Graphic, Text, Image, Button, InputField, Slider, Scrollbar, Outline, Canvas.
using UnityEngine.Events;

namespace UnityEngine
{
    public class Canvas : Behaviour { }

    // A UI object's transform: AddComponent<RectTransform>() puts it in the place of the plain Transform.
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Selectable : Behaviour { }

    public class Button : Selectable
    {
        public UnityEvent onClick { get; } = new UnityEvent();

        // The graphic the button draws with: the Image beside it, as the editor sets it up.
        Image mImage;
        public Image image => mImage ? mImage : (mImage = GetComponent<Image>() ?? gameObject.AddComponent<Image>());
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }

    public class Slider : Selectable
    {
        public UnityEvent<float> onValueChanged { get; } = new UnityEvent<float>();
        public float minValue { get; set; } = 0f;
        public float maxValue { get; set; } = 1f;
        public bool wholeNumbers { get; set; }

        // Setting the value clamps (and rounds for whole numbers) it; listeners hear of a change.
        float mValue;
        public float value
        {
            get => mValue;
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) v = Mathf.Round(v);
                if (v == mValue) return;
                mValue = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Scrollbar : Selectable { }

    public class Outline : Behaviour
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
    }
}
