// Stand-in for Unity's UnityEngine.UI controls (not Unity's code): Selectable, Button, Slider and
// InputField keep their values and run their UnityEvents when a caller changes or clicks them.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    // Engine scenes are not loaded, so a control may be a blank one: it gets the parts that Unity's
    // editor gives a new control (an Image on its object, a fill child) when a caller first asks.
    public class Selectable : UIBehaviour
    {
        private Graphic _targetGraphic;

        public bool interactable { get; set; } = true;

        public Graphic targetGraphic
        {
            get
            {
                if (_targetGraphic == null)
                {
                    Graphic graphic = GetComponent<Graphic>();
                    _targetGraphic = graphic != null ? graphic : gameObject.AddComponent<Image>();
                }
                return _targetGraphic;
            }
            set { _targetGraphic = value; }
        }

        public Image image
        {
            get { return targetGraphic as Image; }
            set { targetGraphic = value; }
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private EventSlot<ButtonClickedEvent> _onClick;

        public ButtonClickedEvent onClick
        {
            get { return _onClick.Get(this); }
            set { _onClick.Set(this, value); }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        private EventSlot<SliderEvent> _onValueChanged;
        private float _value;
        private float _minValue;
        private float _maxValue = 1f;

        private RectTransform _fillRect;

        public RectTransform fillRect
        {
            get
            {
                if (_fillRect == null)
                {
                    GameObject fill = new GameObject("Fill", typeof(RectTransform), typeof(Image));
                    fill.transform.SetParent(transform, false);
                    _fillRect = (RectTransform)fill.transform;
                }
                return _fillRect;
            }
            set { _fillRect = value; }
        }

        public SliderEvent onValueChanged
        {
            get { return _onValueChanged.Get(this); }
            set { _onValueChanged.Set(this, value); }
        }

        public virtual float value
        {
            get { return _value; }
            set { Set(value, true); }
        }

        private void Set(float input, bool sendCallback)
        {
            // The range stays 0 to 1, with no whole-number rounding and no resizing of the fill,
            // whereas Unity's Slider has settable minValue, maxValue and wholeNumbers and updates
            // its visuals on each change.
            float clamped = Mathf.Clamp(input, Mathf.Min(_minValue, _maxValue), Mathf.Max(_minValue, _maxValue));
            if (_value == clamped)
            {
                return;
            }
            _value = clamped;
            if (sendCallback)
            {
                onValueChanged.Invoke(clamped);
            }
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        private EventSlot<OnChangeEvent> _onValueChanged;
        private string _text = "";

        public OnChangeEvent onValueChanged
        {
            get { return _onValueChanged.Get(this); }
            set { _onValueChanged.Set(this, value); }
        }

        public string text
        {
            get { return _text; }
            set
            {
                // The text is stored as given, with no cut to a character limit and no
                // content-type filtering, both of which Unity's InputField applies before storing
                // and reporting it.
                string input = value ?? "";
                if (_text == input)
                {
                    return;
                }
                _text = input;
                onValueChanged.Invoke(input);
            }
        }
    }
}
