// Stand-in for the Unity engine, written from this game's calls: the UI graphics and slider.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    /// <summary>The value is kept between minValue and maxValue.</summary>
    public class Slider : Behaviour
    {
        float m_value;
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public float value
        {
            get { return m_value; }
            set { m_value = Mathf.Clamp(value, minValue, maxValue); }
        }
    }
}
