/*
 * Slider that sets the opacity of an outline preview image and reports each user change through
 * OnValueChanged. The preview's RGB comes from the theme and is refreshed on each theme change,
 * while its alpha follows the slider value.
 */
using System;
using Classes;
using UI.Data;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Views
{
    public class OutlineAlphaSlider : MonoBehaviour
    {
        [SerializeField] private Slider _slider;
        [SerializeField] private Image _outlineAlpha;

        public Action<float> OnValueChanged;

        public void Initialize(float value)
        {
            // This runs before the listener is added, so the starting value raises no
            // OnValueChanged.
            UpdateValue(value);
            
            _slider.onValueChanged.AddListener(ChangeAlpha);

            ThemeData.OnColorThemeChange += SetColor;
        }
        
        public void UpdateValue(float value)
        {
            _slider.value = value;
            // Keeps the RGB and replaces only the alpha, so 0.4 makes the preview 40% opaque.
            _outlineAlpha.color = new Color(_outlineAlpha.color.r, _outlineAlpha.color.g, _outlineAlpha.color.b, value);
        }

        private void ChangeAlpha(float value)
        {
            _outlineAlpha.color = new Color(_outlineAlpha.color.r, _outlineAlpha.color.g, _outlineAlpha.color.b, value);
            OnValueChanged?.Invoke(value);
        }
        
        private void SetColor()
        {
            if (_outlineAlpha == null)
            {
                ValravioLogger.Log(LogLevel.Error,
                    "Class: 'OutlineAlphaSlider', Method: 'SetColor', Message: '_outlineAlpha == null'");
                return;
            }

            _outlineAlpha.color = ThemeData.GetElementColor(ColorsGroup.Base, 3);
            // The theme color's own alpha is overwritten with the slider value.
            _outlineAlpha.color = new Color(_outlineAlpha.color.r, _outlineAlpha.color.g, _outlineAlpha.color.b, _slider.value);
        }

        private void OnDestroy()
        {
            ThemeData.OnColorThemeChange -= SetColor;
        }
    }
}
