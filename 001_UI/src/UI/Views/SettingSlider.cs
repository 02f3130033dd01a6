/*
 * Wraps a UI slider and re-raises its value changes through OnValueChanged.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Views
{
	public class SettingSlider : MonoBehaviour
	{
		[SerializeField] private Slider _slider;
		[SerializeField] private SettingSubstratePainter _settingSubstratePainter;
		
		public Action<float> OnValueChanged;

		public void Initialize(float value)
		{
			// Set before the listener is added, so the initial value is not reported.
			_slider.value = value;
			_slider.onValueChanged.AddListener((newValue) =>
			{
				OnValueChanged?.Invoke(newValue);
			});
		}

		public void UpdateValue(float value)
		{
			_slider.value = value;
		}
	}
}
