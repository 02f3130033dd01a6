/*
 * Relays clicks on a Switch as OnValueChanged, while UpdateValue changes the switch without
 * raising it.
 */
using System;
using UI.Data;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Views
{
	public class SettingToggle : MonoBehaviour
	{
		[SerializeField] private Image _substrate;
		[SerializeField] private TMPro.TMP_Text _name;
		[SerializeField] private Switch _switch;

		public Action<bool> OnValueChanged;

		public void Initialize(bool value)
		{
			_switch.Initialize(value);
			// Subscribed after the switch is initialized, so the starting value is not reported.
			_switch.OnSwitchClick += ValueChange;
		}

		public void UpdateValue(bool value)
		{
			_switch.SetValue(value);
		}

		private void ValueChange(bool value)
		{
			OnValueChanged?.Invoke(value);
		}

		private void OnDestroy()
		{
			_switch.OnSwitchClick -= ValueChange;
		}
	}
}
