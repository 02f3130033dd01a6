/*
 * Hue picker: the slider holds only the hue of a color, and a swatch shows that hue at full
 * saturation and value. Initialize and UpdateValue load a color into the slider, and user drags go
 * through ChangeColor, which recolors the swatch and reports the hue through OnValueChanged.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Views
{
    public class ColorSlider : MonoBehaviour
    {
        [SerializeField] private Image _substrate;
        [SerializeField] private TMPro.TMP_Text _name;
        [SerializeField] private Slider _slider;
        [SerializeField] private Image _color;

        private const float _saturation = 1;
        private const float _value = 1;
        
        private float _hue;

        public Action<float> OnValueChanged;
        
        public void Initialize(Color color)
        {
            // Saturation and value are dropped. For example, pink (1, 0.5, 0.5) gives hue 0, so
            // the swatch shows pure red (1, 0, 0).
            Color.RGBToHSV(color, out _hue, out float _, out float _);
            _slider.value = _hue;
            
            _color.color = Color.HSVToRGB(_slider.value, _saturation, _value);
            
            // The listener is added after the slider is set, so loading the starting hue raises no
            // OnValueChanged. Call this once, because each call adds another listener.
            _slider.onValueChanged.AddListener(ChangeColor);
        }
        
        public void UpdateValue(Color color)
        {
            Color.RGBToHSV(color, out _hue, out float _, out float _);
            // The listener is attached by now, so a changed hue here also runs ChangeColor and
            // raises OnValueChanged.
            _slider.value = _hue;

            _color.color = Color.HSVToRGB(_slider.value, _saturation, _value);
        }

        private void ChangeColor(float value)
        {
            _color.color = Color.HSVToRGB(_slider.value, _saturation, _value);
            OnValueChanged?.Invoke(value);
        }
    }
}
