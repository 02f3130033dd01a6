/*
 * Maps two toggles to InterfaceStyle values and raises OnValueChanged with a toggle's style
 * whenever that toggle's state changes.
 */
using System;
using UI.Data;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Views
{
	public class SettingToggleGroup : MonoBehaviour
	{
		[SerializeField] private Toggle _classic;
		[SerializeField] private Toggle _modern;
		[SerializeField] private ToggleGroup _toggleGroup;

		public Action<InterfaceStyle> OnValueChanged;

		public void Initialize(InterfaceStyle value)
		{
			UpdateValue(value);

			// Listeners are added after UpdateValue, so the starting style is not reported.
			_classic.onValueChanged.AddListener((_) =>
			{
				OnValueChanged?.Invoke(InterfaceStyle.Classic);
			});

			_modern.onValueChanged.AddListener((_) =>
			{
				OnValueChanged?.Invoke(InterfaceStyle.Modern);
			});
		}

		public void UpdateValue(InterfaceStyle value)
		{
			Toggle toggle = value switch
			{
				InterfaceStyle.Classic => _classic,
				InterfaceStyle.Modern => _modern,
				_ => throw new ArgumentOutOfRangeException(nameof(value), value, null)
			};

			// Only turns the chosen toggle on and never turns one off here.
			toggle.isOn = true;
		}
	}
}
