/*
 * Wraps the single mouse-sensitivity slider of the control settings section. Initialize seeds the
 * slider from the model and then subscribes, later UpdateValues or UpdateMouseSensitivityValues
 * refresh it, and each slider change is re-raised through OnMouseSensitivityChange for the owning
 * settings view.
 */
using UnityEngine;
using System;

namespace UI.Views
{
    using Data;

    public class Control : SettingsContent
    {
        public event Action<float> OnMouseSensitivityChange;

        [Space] 
        [SerializeField] private SettingSlider _mouseSensitivity;

        public void Initialize(ControlSettingsModel controlSettingsModel)
        {
            // Seeded before Subscribe, so this class's handler is not yet attached while the
            // initial value is set.
            _mouseSensitivity.Initialize(controlSettingsModel.MouseSensitivity.Value);
            Subscribe();
        }

        public void UpdateValues(ControlSettingsModel controlSettingsModel)
        {
            _mouseSensitivity.UpdateValue(controlSettingsModel.MouseSensitivity.Value);
        }

        public void UpdateMouseSensitivityValues(float mouseSensitivity)
        {
            _mouseSensitivity.UpdateValue(mouseSensitivity);
        }

        protected override void Subscribe()
        {
            _mouseSensitivity.OnValueChanged += ChangeMouseSensitivity;
        }

        protected override void Unsubscribe()
        {
            _mouseSensitivity.OnValueChanged -= ChangeMouseSensitivity;
        }

        #region Callbacks

        /// <summary>
        /// Relays the slider value unchanged; with no subscriber the change is dropped.
        /// </summary>
        private void ChangeMouseSensitivity(float value)
        {
            OnMouseSensitivityChange?.Invoke(value);
        }

        #endregion Callbacks
    }
}
