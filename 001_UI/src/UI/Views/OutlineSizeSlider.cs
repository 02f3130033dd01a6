/*
 * Slider that scales an outline preview image uniformly to its value and reports each user change
 * through OnValueChanged. Initialize sets the start value before listening, so that value raises
 * no callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Views
{
    public class OutlineSizeSlider : MonoBehaviour
    {
        [SerializeField] private Slider _slider;
        [SerializeField] private Image _outlineSize;

        public Action<float> OnValueChanged;

        public void Initialize(float value)
        {
            UpdateValue(value);

            _slider.onValueChanged.AddListener(ChangeSize);
        }
        
        public void UpdateValue(float value)
        {
            _slider.value = value;
            // Reads the slider back, so the value after clamping to the slider's range is applied.
            // For example, 0.8 scales to (0.8, 0.8, 0.8).
            _outlineSize.transform.localScale = new Vector3(_slider.value, _slider.value, _slider.value);
        }

        private void ChangeSize(float value)
        {
            _outlineSize.transform.localScale = new Vector3(value, value, value);
            OnValueChanged?.Invoke(value);
        }
    }
}
