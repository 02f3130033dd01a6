/*
 * Connects the graphics-settings panel's quality, resolution and screen-mode selectors to a
 * GraphicSettingsModel and relays selector changes out as events. Initialize seeds the selectors
 * from the model's current values and then subscribes. UpdateValues and the Update...Values
 * methods later push model values back in through SetValue. Resolution travels as an index, not as
 * a resolution itself.
 */
using System;
using UI.Data;
using UnityEngine;
namespace UI.Views
{
    public class Graphics : SettingsContent
    {
        [SerializeField] [Space] private GraphicQualitySelector _graphicQualitySelector;
        [SerializeField] private ResolutionSelector _resolutionSelector;
        [SerializeField] private ScreenConfigurationSelector _screenConfigurationSelector;
        public event Action<GraphicQuality> OnGraphicQualityChange;
        public event Action<int> OnScreenResolutionChange;
        public event Action<ScreenConfiguration> OnScreenConfigurationChange;

        public void Initialize(GraphicSettingsModel graphicSettingsModel)
        {
            _graphicQualitySelector.Initialize(graphicSettingsModel.GraphicQuality.Value);
            // The resolution selector gets the whole ResolutionModel here, while UpdateValues
            // passes it only CurrentResolutionIndex.Value.
            _resolutionSelector.Initialize(graphicSettingsModel.ResolutionModel);
            _screenConfigurationSelector.Initialize(graphicSettingsModel.ScreenConfiguration.Value);
            // Subscribing after the selectors are seeded keeps the initial values from being
            // relayed as changes by this class.
            Subscribe();
        }

        public void UpdateValues(GraphicSettingsModel graphicSettingsModel)
        {
            _graphicQualitySelector.SetValue(graphicSettingsModel.GraphicQuality.Value);
            _resolutionSelector.SetValue(graphicSettingsModel.ResolutionModel.CurrentResolutionIndex.Value);
            _screenConfigurationSelector.SetValue(graphicSettingsModel.ScreenConfiguration.Value);
        }

        protected override void Subscribe()
        {
            _graphicQualitySelector.OnValueChanged += GraphicQualityChange;
            _resolutionSelector.OnValueChanged += ScreenResolutionChange;
            _screenConfigurationSelector.OnValueChanged += ScreenConfigurationChange;
        }

        protected override void Unsubscribe()
        {
            _graphicQualitySelector.OnValueChanged -= GraphicQualityChange;
            _resolutionSelector.OnValueChanged -= ScreenResolutionChange;
            _screenConfigurationSelector.OnValueChanged -= ScreenConfigurationChange;
        }

        private void GraphicQualityChange(GraphicQuality quality)
        {
            OnGraphicQualityChange?.Invoke(quality);
        }

        /// <summary>
        /// Forwards the selected index unchanged, so listeners must map it to an actual resolution
        /// themselves.
        /// </summary>
        private void ScreenResolutionChange(int resolutionIndex)
        {
            OnScreenResolutionChange?.Invoke(resolutionIndex);
        }

        private void ScreenConfigurationChange(ScreenConfiguration configuration)
        {
            OnScreenConfigurationChange?.Invoke(configuration);
        }

        /// <summary>
        /// These setters go straight to the selectors and do not touch subscriptions, so they can
        /// be called at any time after Initialize.
        /// </summary>
        public void UpdateGraphicSettingsValues(GraphicQuality current) => _graphicQualitySelector.SetValue(current);
        public void UpdateScreenResolutionValues(int current) => _resolutionSelector.SetValue(current);
        public void UpdateScreenConfigurationValues(ScreenConfiguration current) => _screenConfigurationSelector.SetValue(current);
    }
}
