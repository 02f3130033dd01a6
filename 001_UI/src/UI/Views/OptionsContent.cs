/*
 * Exposes its inspector-set settings type and relays changes from the mouse-sensitivity slider to
 * OnChangeMouseSensitivity.
 */
using System;
using UnityEngine;

namespace UI.Views
{
	public class OptionsContent : MonoBehaviour
	{
		[SerializeField] private SettingsType settingsType;

		[SerializeField]
		[Space]
		private SettingSlider _mouseSensitivity;
		
		public Action<float> OnChangeMouseSensitivity;
		
		public SettingsType SettingsType => settingsType;

		public void Initialize()
		{
			_mouseSensitivity.OnValueChanged += OnChangeMouseSensitivity;
		}

		private void OnDestroy()
		{
			_mouseSensitivity.OnValueChanged -= OnChangeMouseSensitivity;
		}
	}
}
