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
        public virtual Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public virtual string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        // The graphic the button draws with: the Image beside it, as the editor sets it up.
        Image mImage;
        public Image image { get => mImage ? mImage : (mImage = GetComponent<Image>() ?? gameObject.AddComponent<Image>()); set => mImage = value; }
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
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

    public class Scrollbar : Selectable
    {
        float mValue;
        public float value { get => mValue; set => mValue = Mathf.Clamp01(value); }
    }

    public class Outline : Behaviour
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
    }
}
