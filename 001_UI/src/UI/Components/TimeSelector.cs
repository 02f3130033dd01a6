/*
 * Couples a slider with a text input for picking a time value. Moving the slider updates the text
 * and raises OnValueChange, while typed numbers are clamped to 0–30 and written back through
 * SetValue. With _isInfinity set, the minimum shows an infinity sign instead of a number.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UI.Data;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Components
{
	public class TimeSelector : MonoBehaviour
	{
		[SerializeField] private bool _isInfinity;
		[SerializeField, Space] private Slider _slider;
		[SerializeField] private Transform _handle;
		[SerializeField] private BasicInputField _time;
		[SerializeField] private List<TMP_Text> _timeLabels;
		
		private int _minimumValue;
		private int _maximumValue = 30;

		public event Action<float> OnValueChange;

		public int Value => (int)_slider.value;

		public void Initialize(float value)
		{
			SetValue(value);
			_time.Initialize();
			SetTimeLabelsPosition();
			// Subscribing last keeps the initial SetValue and the label layout pass from
			// triggering ChangeValue.
			Subscribe();
		}

		public void SetValue(float value)
		{
			_slider.value = value;
			if (_isInfinity && _slider.value == _minimumValue)
			{
				_time.SetText("∞");
			}
			else
			{
				_time.SetText(value.ToString());
			}
		}

		private void ChangeValue(float value)
		{
			SetValue(value);
			OnValueChange?.Invoke(value);
		}
		
		private void ChangeTime(string enteredNumber)
		{
			// Text that isn't an integer is ignored; 45 becomes 30 and -5 becomes 0.
			if (int.TryParse(enteredNumber, out int newValue))
			{
				if (newValue < _minimumValue)
				{
					newValue = _minimumValue;
				}
				
				if (newValue > _maximumValue)
				{
					newValue = _maximumValue;
				}
				
				SetValue(newValue);
			}
		}
		
		private void Subscribe()
		{
			_slider.onValueChanged.AddListener(ChangeValue);
			_time.OnValueChange += ChangeTime;
		}

		private void Unsubscribe()
		{
			_slider.onValueChanged.RemoveListener(ChangeValue);
			_time.OnValueChange -= ChangeTime;
		}

		private void OnDestroy()
		{
			Unsubscribe();
		}
		
		private void SetTimeLabelsPosition()
		{
			// Steps the slider up from the minimum by 3 per label and aligns each label's x with
			// the handle, so the labels mark 0, 3, 6 and so on. The original value is restored
			// afterwards.
			int addValue = 3;
			var firstSliderValue = _slider.value;
			_slider.value = _minimumValue;
			
			foreach (var timeLable in _timeLabels)
			{
				timeLable.transform.position = new Vector3(_handle.transform.position.x, timeLable.transform.position.y, timeLable.transform.position.z);
				
				_slider.value = _slider.value + addValue;
			}
			
			_slider.value = firstSliderValue;
		}
	}
}
