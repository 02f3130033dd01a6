/*
 * Binds the interface-settings panel (gamma, colour theme, language, interface style) to an
 * InterfaceSettingsModel and relays control changes as typed events. Initialize seeds the controls
 * and then subscribes, and the Update methods push model values back later. The colour-theme
 * selector works in ints, so theme values are cast to and from ColorThemesName at this boundary.
 * On initialization, the model's theme is checked against ThemeData.SelectedColorTheme. If they
 * differ, ThemeData's theme is adopted and announced.
 */
using System;
using Classes;
using UI.Data;
using UnityEngine;

namespace UI.Views
{
    public class Interface : SettingsContent
    {
        [SerializeField, Space] private SettingSlider _gamma;
        [SerializeField] private Selector _colorTheme;
        [SerializeField] private LanguageSelector _languageSelector;
        [SerializeField] private SettingToggleGroup _interfaceStyle;

        public event Action<float> OnGammaChange;
        public event Action<ColorThemesName> OnColorThemeChange;
        public event Action<Language> OnLanguageChange;
        public event Action<InterfaceStyle> OnInterfaceStyleChange;

        public void Initialize(InterfaceSettingsModel interfaceSettingsModel)
        {
            _gamma.Initialize(interfaceSettingsModel.Gamma.Value);
            InitializeColorTheme(interfaceSettingsModel);
            _languageSelector.Initialize(interfaceSettingsModel.Language.Value);
            _interfaceStyle.Initialize(interfaceSettingsModel.InterfaceStyle.Value);
            Subscribe();
        }

        public void UpdateValues(InterfaceSettingsModel interfaceSettingsModel)
        {
            _gamma.UpdateValue(interfaceSettingsModel.Gamma.Value);
            // The selector takes the enum's underlying int, and ChangeColorTheme casts it back the
            // same way.
            _colorTheme.UpdateValue((int)interfaceSettingsModel.ColorThemesName.Value);
            _languageSelector.SetValue(interfaceSettingsModel.Language.Value);
            _interfaceStyle.UpdateValue(interfaceSettingsModel.InterfaceStyle.Value);
        }

        public void UpdateGammaValues(float current) => _gamma.UpdateValue(current);
        public void UpdateColorThemeValues(ColorThemesName current) => _colorTheme.UpdateValue((int)current);
        public void UpdateLanguageValues(Language current) => _languageSelector.SetValue(current);
        public void UpdateInterfaceStyleValues(InterfaceStyle current) => _interfaceStyle.UpdateValue(current);

        protected override void Subscribe()
        {
            _gamma.OnValueChanged += ChangeGamma;
            _colorTheme.OnValueChanged += ChangeColorTheme;
            _languageSelector.OnValueChanged += ChangeLanguage;
            _interfaceStyle.OnValueChanged += ChangeInterfaceStyle;
        }

        protected override void Unsubscribe()
        {
            _gamma.OnValueChanged -= ChangeGamma;
            _colorTheme.OnValueChanged -= ChangeColorTheme;
            _languageSelector.OnValueChanged -= ChangeLanguage;
            _interfaceStyle.OnValueChanged -= ChangeInterfaceStyle;
        }

        private void ChangeGamma(float value) => OnGammaChange?.Invoke(value);

        /// <summary>
        /// Turns the selector's int back into ColorThemesName. The C# cast does no range check, so
        /// an int outside the enum is passed on as an undefined enum value.
        /// </summary>
        private void ChangeColorTheme(int value)
        {
            ColorThemesName colorThemesName = (ColorThemesName)value;
            OnColorThemeChange?.Invoke(colorThemesName);
        }

        private void ChangeLanguage(Language language) => OnLanguageChange?.Invoke(language);
        private void ChangeInterfaceStyle(InterfaceStyle value) => OnInterfaceStyleChange?.Invoke(value);

        /// <summary>
        /// When the model and ThemeData disagree, ThemeData's theme wins. The mismatch is logged,
        /// OnColorThemeChange is raised with ThemeData's theme, and the selector is initialized to
        /// that theme. This runs before Subscribe in Initialize, so the event reaches only outside
        /// listeners of OnColorThemeChange.
        /// </summary>
        private void InitializeColorTheme(InterfaceSettingsModel interfaceSettingsModel)
        {
            if (UI.Data.ThemeData.SelectedColorTheme == interfaceSettingsModel.ColorThemesName.Value)
            {
                _colorTheme.Initialize((int)interfaceSettingsModel.ColorThemesName.Value);
            }
            else
            {
                string message = "ThemeData.SelectedColorTheme != interfaceSettingsModel.ColorThemesName.Value";
                ValravioLogger.Log(LogLevel.Error, "Class: 'Interface', Method: 'InitializeColorTheme', Message: '" + message + "'");
                // Raised directly instead of through the selector, because at this point the
                // selector is neither initialized nor subscribed.
                ChangeColorTheme((int)UI.Data.ThemeData.SelectedColorTheme);
                _colorTheme.Initialize((int)UI.Data.ThemeData.SelectedColorTheme);
            }
        }
    }
}
