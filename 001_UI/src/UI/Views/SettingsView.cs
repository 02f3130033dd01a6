/*
 * Builds the settings panel from a tab bar, five content sections, an apply button, a default
 * button and a backdrop button that closes the panel. Edits made in any section are re-raised
 * upward through the view's public events, one per setting, while the public change methods and
 * UpdateStates push values back down into the sections. Only one section is visible at a time,
 * chosen by the tab index cast to SettingsType. Hiding the panel raises OnHideView and then
 * OnBackClick, in that order.
 */
using System;
using System.Collections.Generic;
using Classes;
using UI.Components;
using UnityEngine;
using UnityEngine.UI;
using TabBar = UI.Components.TabBar;

namespace UI.Views
{
    using Data;

    public class SettingsView : View
    {
        public event Action<float> OnMouseSensitivityChange;
        public event Action<float> OnGammaChange;
        public event Action<ColorThemesName> OnColorThemeChange;
        public event Action<Language> OnLanguageChange;
        public event Action<InterfaceStyle> OnInterfaceStyleChange;
        public event Action<bool> OnHighlightingMovesChange;
        public event Action<bool> OnOutlineFiguresChange;
        public event Action<Color> OnOutlineColorChange;
        public event Action<float> OnOutlineWidthChange;
        public event Action<float> OnOutlineAlphaChange;
        public event Action<GraphicQuality> OnGraphicQualityChange;
        public event Action<int> OnScreenResolutionChange;
        public event Action<ScreenConfiguration> OnScreenConfigurationChange;
        public event Action<float> OnGeneralVolumeChange;
        public event Action<float> OnSoundsVolumeChange;
        public event Action<float> OnMusicVolumeChange;
        /// <summary>
        /// Raised by the apply button; the default button raises OnDefaultClick until SetBackButton
        /// rebinds it.
        /// </summary>
        public event Action OnAcceptClick;
        public event Action OnDefaultClick;
        public event Action OnBackClick;
        /// <summary>
        /// Raised by Hide every time the panel hides, whether through the backdrop, the back button
        /// or a direct call.
        /// </summary>
        public event Action OnHideView;
        
        /// <summary>
        /// Backdrop button; clicking it hides the panel, and it is shown only when the view is an
        /// overlay.
        /// </summary>
        [SerializeField] private Button _substrate;
        /// <summary>
        /// Filled by AddContentToList and used to hide every section before one is shown.
        /// </summary>
        private List<GameObject> _optionsContents = new ();

        [Space]
        [SerializeField] private TabBar _tabBar;
        [Space]
        [SerializeField] private Control _control;
        [SerializeField] private Interface _interface;
        [SerializeField] private Game _game;
        [SerializeField] private Graphics _graphic;
        [SerializeField] private Sound _sound;

        [Space]
        [SerializeField] private AlternativeButton _default;
        [SerializeField] private AccentButton _apply;

        /// <summary>
        /// Set by Initialize only when the passed model is a SettingsModel.
        /// </summary>
        private SettingsModel _settingsModel;

        /// <summary>
        /// Tab setup, content list and subscriptions happen before the model check, so even with a
        /// wrong model type the panel opens on the Control tab with its events wired; only the
        /// sections stay uninitialized.
        /// </summary>
        public override void Initialize(IModel model)
        {
            _tabBar.Initialize();
            // Must precede ShowSettingsContent, which hides sections by walking this list.
            AddContentToList();
            var settingsType = SettingsType.Control;
            // The tab is selected by the enum's integer value, so tab order in the bar is expected
            // to follow SettingsType order.
            _tabBar.SelectTab((int)settingsType);
            ShowSettingsContent(settingsType);
            Subscribe();
            // Added here rather than in Subscribe, and removed only by RemoveAllListeners in
            // Unsubscribe.
            _substrate.onClick.AddListener(Hide);

            if (model is not SettingsModel settingsModel)
            {
                ValravioLogger.Log(LogType.SkyWhiteChess, $"Class: '{nameof(SettingsView)}', Method: '{nameof(Initialize)}', Message: 'model is not SettingsModel settingsModel'");
                return;
            }
            _settingsModel = settingsModel;
            InitializeAllSettings(settingsModel);
        }
        public void DisableTabs(List<SettingsType> settingsTypes)
        {
            _tabBar.DisableTabs(settingsTypes);
        }

        /// <summary>
        /// OnHideView fires first so the presenter reverts unsaved edits before OnBackClick lets it
        /// close the game's settings screen.
        /// </summary>
        public override void Hide()
        {
            base.Hide();
            OnHideView?.Invoke();
            OnBackClick?.Invoke();
        }

        public override void Show()
        {
            base.Show();
            // IsOverlay decides whether the backdrop button is active while the panel is shown.
            _substrate.gameObject.SetActive(IsOverlay);
        }
        
        #region UpdateStates

        /// <summary>
        /// These methods match the model's ValueChanged signature so they can be bound directly;
        /// previous is ignored and only the current value is pushed into the section.
        /// </summary>
        public void ChangeMouseSensitivity(float current, float previous)
        {
            _control.UpdateMouseSensitivityValues(current);
        }

        public void ChangeGamma(float current, float previous)
        {
            _interface.UpdateGammaValues(current);
        }

        public void ChangeColorTheme(ColorThemesName current, ColorThemesName previous)
        {
            _interface.UpdateColorThemeValues(current);
        }

        public void ChangeLanguage(Language current, Language previous)
        {
            _interface.UpdateLanguageValues(current);
        }

        public void ChangeInterfaceStyle(InterfaceStyle current, InterfaceStyle previous)
        {
            _interface.UpdateInterfaceStyleValues(current);
        }

        public void ChangeHighlightingMoves(bool current, bool previous)
        {
            _game.UpdateHighlightingMovesValues(current);
        }

        public void ChangeOutlineFigures(bool current, bool previous)
        {
            _game.UpdateOutlineFiguresValues(current);
        }

        public void ChangeOutlineColor(Color current, Color previous)
        {
            _game.UpdateOutlineColorValues(current);
        }

        public void ChangeOutlineWidth(float current, float previous)
        {
            _game.UpdateOutlineWidthValues(current);
        }

        public void ChangeOutlineAlpha(float current, float previous)
        {
            _game.UpdateOutlineAlphaValues(current);
        }

        /// <summary>
        /// Receives graphic quality changes from the model.
        /// </summary>
        public void ChangeGraphicSettings(GraphicQuality current, GraphicQuality previous)
        {
            _graphic.UpdateGraphicSettingsValues(current);
        }

        /// <summary>
        /// current is the resolution index as stored in the model.
        /// </summary>
        public void ChangeScreenResolution(int current, int previous)
        {
            _graphic.UpdateScreenResolutionValues(current);
        }

        public void ChangeScreenConfiguration(ScreenConfiguration current, ScreenConfiguration previous)
        {
            _graphic.UpdateScreenConfigurationValues(current);
        }

        public void ChangeGeneralVolume(float current, float previous)
        {
            _sound.UpdateGeneralVolumeValues(current);
        }

        public void ChangeSoundsVolume(float current, float previous)
        {
            _sound.UpdateSoundsVolumeValues(current);
        }

        public void ChangeMusicVolume(float current, float previous)
        {
            _sound.UpdateMusicVolumeValues(current);
        }

        /// <summary>
        /// Refreshes all five sections from a whole model at once; the presenter calls it after a
        /// revert or reset rather than changing a single field.
        /// </summary>
        public void UpdateStates(SettingsModel settingsModel)
        {
            _control.UpdateValues(settingsModel.ControlSettings);
            _interface.UpdateValues(settingsModel.InterfaceSettings);
            _game.UpdateValues(settingsModel.GameSettings);
            _graphic.UpdateValues(settingsModel.GraphicSettings);
            _sound.UpdateValues(settingsModel.SoundSettings);
        }

        #endregion View
        
        /// <summary>
        /// Relabels the default button and rebinds its click from the default-reset relay to Hide,
        /// so it then closes the panel and OnDefaultClick is no longer raised by the button.
        /// </summary>
        public void SetBackButton()
        {
            _default.SetLabel("Назад");
            _default.OnButtonClick -= ResetSettingsToDefault;
            _default.OnButtonClick += Hide;
        }

        #region Subscribe

        /// <summary>
        /// RemoveAllListeners clears every listener on the backdrop, including any added outside
        /// this class; the rest mirrors Subscribe with -=.
        /// </summary>
        public override void Unsubscribe()
        {
            _substrate.onClick.RemoveAllListeners();
            _default.OnButtonClick -= ResetSettingsToDefault;
            _apply.OnButtonClick -= ApplyAllChanges;
            _tabBar.OnTabClick -= ShowTabContent;
            _control.OnMouseSensitivityChange -= ChangeMouseSensitivity;
            _interface.OnGammaChange -= ChangeGamma;
            _interface.OnColorThemeChange -= ChangeColorTheme;
            _interface.OnLanguageChange -= ChangeLanguage;
            _interface.OnInterfaceStyleChange -= ChangeInterfaceStyle;
            _game.OnHighlightingMovesChange -= HighlightingMovesChange;
            _game.OnOutlineFiguresChange -= OutlineFiguresChange;
            _game.OnOutlineColorChange -= OutlineColorChange;
            _game.OnOutlineWidthChange -= OutlineWidthChange;
            _game.OnOutlineAlphaChange -= OutlineAlphaChange;
            _graphic.OnGraphicQualityChange -= GraphicQualityChange;
            _graphic.OnScreenResolutionChange -= ScreenResolutionChange;
            _graphic.OnScreenConfigurationChange -= ScreenConfigurationChange;
            _sound.OnGeneralVolumeChange -= GeneralVolumeChange;
            _sound.OnSoundsVolumeChange -= SoundsVolumeChange;
            _sound.OnMusicVolumeChange -= MusicVolumeChange;
        }

        /// <summary>
        /// Wires the buttons, tab bar and each section's events to the private relays below; the
        /// backdrop listener is added separately in Initialize.
        /// </summary>
        protected override void Subscribe()
        {
            _default.OnButtonClick += ResetSettingsToDefault;
            _apply.OnButtonClick += ApplyAllChanges;
            _tabBar.OnTabClick += ShowTabContent;
            _control.OnMouseSensitivityChange += ChangeMouseSensitivity;
            _interface.OnGammaChange += ChangeGamma;
            _interface.OnColorThemeChange += ChangeColorTheme;
            _interface.OnLanguageChange += ChangeLanguage;
            _interface.OnInterfaceStyleChange += ChangeInterfaceStyle;
            _game.OnHighlightingMovesChange += HighlightingMovesChange;
            _game.OnOutlineFiguresChange += OutlineFiguresChange;
            _game.OnOutlineColorChange += OutlineColorChange;
            _game.OnOutlineWidthChange += OutlineWidthChange;
            _game.OnOutlineAlphaChange += OutlineAlphaChange;
            _graphic.OnGraphicQualityChange += GraphicQualityChange;
            _graphic.OnScreenResolutionChange += ScreenResolutionChange;
            _graphic.OnScreenConfigurationChange += ScreenConfigurationChange;
            _sound.OnGeneralVolumeChange += GeneralVolumeChange;
            _sound.OnSoundsVolumeChange += SoundsVolumeChange;
            _sound.OnMusicVolumeChange += MusicVolumeChange;
        }

        #endregion Subscribe

        #region Callbacks

        /// <summary>
        /// Each relay forwards the section value unchanged to the matching public event; with no
        /// subscriber the value is dropped.
        /// </summary>
        private void ChangeMouseSensitivity(float value)
        {
            OnMouseSensitivityChange?.Invoke(value);
        }

        private void ChangeGamma(float value)
        {
            OnGammaChange?.Invoke(value);
        }

        private void ChangeColorTheme(ColorThemesName value)
        {
            OnColorThemeChange?.Invoke(value);
        }

        private void ChangeLanguage(Language value)
        {
            OnLanguageChange?.Invoke(value);
        }

        private void ChangeInterfaceStyle(InterfaceStyle value)
        {
            OnInterfaceStyleChange?.Invoke(value);
        }

        void HighlightingMovesChange(bool value)
        {
            OnHighlightingMovesChange?.Invoke(value);
        }

        void OutlineFiguresChange(bool value)
        {
            OnOutlineFiguresChange?.Invoke(value);
        }

        void OutlineColorChange(Color value)
        {
            OnOutlineColorChange?.Invoke(value);
        }

        void OutlineWidthChange(float value)
        {
            OnOutlineWidthChange?.Invoke(value);
        }

        void OutlineAlphaChange(float value)
        {
            OnOutlineAlphaChange?.Invoke(value);
        }

        private void GraphicQualityChange(GraphicQuality value)
        {
            OnGraphicQualityChange?.Invoke(value);
        }

        private void ScreenResolutionChange(int value)
        {
            OnScreenResolutionChange?.Invoke(value);
        }

        private void ScreenConfigurationChange(ScreenConfiguration value)
        {
            OnScreenConfigurationChange?.Invoke(value);
        }

        private void GeneralVolumeChange(float value)
        {
            OnGeneralVolumeChange?.Invoke(value);
        }

        private void SoundsVolumeChange(float value)
        {
            OnSoundsVolumeChange?.Invoke(value);
        }

        private void MusicVolumeChange(float value)
        {
            OnMusicVolumeChange?.Invoke(value);
        }

        /// <summary>
        /// Both buttons only raise events; saving and resetting are done by whoever listens.
        /// </summary>
        private void ApplyAllChanges()
        {
            OnAcceptClick?.Invoke();
        }

        private void ResetSettingsToDefault()
        {
            OnDefaultClick?.Invoke();
        }

        #endregion Callbacks

        /// <summary>
        /// A tab index that maps to none of the five handled cases makes ShowSettingsContent throw
        /// ArgumentOutOfRangeException, after all sections have already been hidden.
        /// </summary>
        private void ShowTabContent(int tabIndex)
        {
            var settingsType = (SettingsType)tabIndex;
            ShowSettingsContent(settingsType);
        }
        
        /// <summary>
        /// Hiding all sections and then activating one keeps a single section visible.
        /// </summary>
        private void ShowSettingsContent(SettingsType settingsType)
        {
            HideAllSettingsContent();
            
            GameObject optionsContent = settingsType switch
            {
                SettingsType.Control => _control.gameObject,
                SettingsType.Interface => _interface.gameObject,
                SettingsType.Game => _game.gameObject,
                SettingsType.Graphics => _graphic.gameObject,
                SettingsType.Sound => _sound.gameObject,
                _ => throw new ArgumentOutOfRangeException(nameof(settingsType), settingsType, null)
            };
            
            optionsContent.SetActive(true);
        }

        /// <summary>
        /// Walks only the sections registered by AddContentToList; before that call it hides
        /// nothing.
        /// </summary>
        private void HideAllSettingsContent()
        {
            foreach (var optionsContent in _optionsContents)
            {
                optionsContent.SetActive(false);
            }
        }
        
        /// <summary>
        /// Each section receives only its own part of the model.
        /// </summary>
        private void InitializeAllSettings(SettingsModel settingsModel)
        {
            _control.Initialize(settingsModel.ControlSettings);
            _interface.Initialize(settingsModel.InterfaceSettings);
            _game.Initialize(settingsModel.GameSettings);
            _graphic.Initialize(settingsModel.GraphicSettings);
            _sound.Initialize(settingsModel.SoundSettings);
        }

        /// <summary>
        /// List order is not tied to tabs; sections are chosen by the switch in
        /// ShowSettingsContent, not by position here.
        /// </summary>
        private void AddContentToList()
        {
            _optionsContents.Add(_control.gameObject);
            _optionsContents.Add(_interface.gameObject);
            _optionsContents.Add(_game.gameObject);
            _optionsContents.Add(_graphic.gameObject);
            _optionsContents.Add(_sound.gameObject);
        }
    }
}
