// Stand-in for UnityEngine.UI (Unity's UI package): the graphics, buttons and sliders that src/
// and host/ use, with no rendering.
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text;
    }

    public class Button : Behaviour, IPointerClickHandler
    {
        public UnityEvent onClick = new UnityEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            onClick.Invoke();
        }
    }

    // Calls onValueChanged when the value, kept between minValue and maxValue, changes.
    public class Slider : Behaviour
    {
        public float minValue;
        public float maxValue = 1;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        private float sliderValue;
        public float value
        {
            get { return sliderValue; }
            set
            {
                float newValue = System.Math.Clamp(value, minValue, maxValue);
                if (newValue != sliderValue)
                {
                    sliderValue = newValue;
                    onValueChanged.Invoke(newValue);
                }
            }
        }
    }
}
