/*
 * Mediates between the settings view and three settings models: the saved model passed in, a
 * working clone that collects edits, and an optional default model. Every view event writes into
 * the working clone, while the saved model's per-field ValueChanged events are bound back to the
 * view so it mirrors saved values. Accept copies the clone into the saved model, hiding the view
 * reverts the clone to the saved values, and the default button overwrites both from the default
 * model. Color theme, interface style and screen configuration are applied at once as previews and
 * are re-applied from the saved model after a revert or reset.
 */
using Classes;

namespace UI.Views
{
    using UI.Data;
    using UI.Game;
    using LogType = UI.LogType;
    using UnityEngine;
    using System.Collections.Generic;

    /// <summary>
    /// Unsubscribe detaches both the view handlers and the model-to-view bindings set up in the
    /// constructor.
    /// </summary>
    public class SettingsPresenter : IUnsubscribe
    {
        /// <summary>
        /// Optional collaborators; every call through them uses ?. so a missing presenter only
        /// skips the live preview or the back action.
        /// </summary>
        private UIMenuPresenter _uiMenuPresenter;
        private UIGamePresenter _uiGamePresenter;
        /// <summary>
        /// Model handed to the constructor; the view is bound to its field events and it is the
        /// target of Accept.
        /// </summary>
        private SettingsModel _savedSettingsModel;
        /// <summary>
        /// Working copy edited by the view; discarded on hide by copying the saved model back over
        /// it.
        /// </summary>
        private SettingsModel _currentSettingsModel;
        /// <summary>
        /// Source for the default button; assign via SetDefaultModel before that button can be
        /// clicked, since ResetAllChangesToDefault reads it without a check.
        /// </summary>
        private SettingsModel _defaultSettingsModel;
        private SettingsView _settingsView;

        public SettingsPresenter(SettingsModel settingsModel, SettingsView settingsView)
        {
            _savedSettingsModel = settingsModel;
            // Cloned so edits can be made and abandoned without touching the saved model until
            // Accept.
            _currentSettingsModel = settingsModel.CloneModel();
            _settingsView = settingsView;
            // The view is initialized from the saved model, not the clone, so its widgets start at
            // the saved values.
            _settingsView.Initialize(settingsModel);
            // Subscribing last means none of this presenter's handlers runs while the view
            // initializes its widgets.
            Subscribe();
        }

        public void SetDefaultModel(SettingsModel defaultModel)
        {
            _defaultSettingsModel = defaultModel;
        }

        public void SetUIMenuPresenter(UIMenuPresenterBase presenter)
        {
            // Only the concrete UIMenuPresenter is kept; any other base-type instance is logged
            // and ignored, leaving screen-configuration previews off.
            if (presenter is not UIMenuPresenter uiMenuPresenter)
            {
                ValravioLogger.Log(LogType.SkyWhiteChess, $"Class: '{nameof(SettingsPresenter)}', Method: '{nameof(SetUIMenuPresenter)}', Message: 'presenter is not UIMenuPresenter'");
                return;
            }

            _uiMenuPresenter = uiMenuPresenter;
        }

        public void SetUIGamePresenter(UIGamePresenter uiGamePresenter)
        {
            _uiGamePresenter = uiGamePresenter;
            // Having a game presenter switches the view's default button into a back button, so
            // the view no longer raises its default click in that mode.
            _settingsView.SetBackButton();
        }

        /// <summary>
        /// Called by the owner when the presenter is retired; removes view handlers and model
        /// bindings separately.
        /// </summary>
        public void Unsubscribe()
        {
            UnsubscribeViewEvents();
            UnsubscribeModelEvents();
        }

        public void DisableTabs(List<SettingsType> settingsTypes)
        {
            _settingsView.DisableTabs(settingsTypes);
        }

        #region Subscribe

        private void Subscribe()
        {
            SubscribeViewEvents();
            SubscribeModelEvents();
        }

        #region ViewEvents

        /// <summary>
        /// The change handlers below only store the value in the working copy; nothing reaches the
        /// saved model until SaveAllChanges, apart from the preview side effects noted on some of
        /// them.
        /// </summary>
        private void ChangeMouseSensitivity(float value)
        {
            _currentSettingsModel.ControlSettings.MouseSensitivity.Value = value;
        }

        private void ChangeGamma(float value)
        {
            _currentSettingsModel.InterfaceSettings.Gamma.Value = value;
        }

        private void ChangeColorTheme(ColorThemesName colorThemesName)
        {
            _currentSettingsModel.InterfaceSettings.ColorThemesName.Value = colorThemesName;
            // The theme is applied globally right away as a preview; UpdateRelatedSettings
            // restores the saved theme if the edit is discarded.
            ThemeData.ChangeColorTheme(colorThemesName);
        }

        private void ChangeLanguage(Language value)
        {
            _currentSettingsModel.InterfaceSettings.Language.Value = value;
        }

        private void ChangeInterfaceStyle(InterfaceStyle value)
        {
            _currentSettingsModel.InterfaceSettings.InterfaceStyle.Value = value;
            // Previewed on the game UI only when a game presenter is attached.
            _uiGamePresenter?.ChangeInterfaceStyle(value);
        }

        private void ChangeHighlightingMoves(bool value)
        {
            _currentSettingsModel.GameSettings.HighlightingMoves.Value = value;
        }

        private void ChangeOutlineFigures(bool value)
        {
            _currentSettingsModel.GameSettings.OutlineFigures.Value = value;
        }

        private void ChangeOutlineColor(Color value)
        {
            _currentSettingsModel.GameSettings.OutlineColor.Value = value;
        }

        private void ChangeOutlineWidth(float value)
        {
            _currentSettingsModel.GameSettings.OutlineWidth.Value = value;
        }

        private void ChangeOutlineAlpha(float value)
        {
            _currentSettingsModel.GameSettings.OutlineAlpha.Value = value;
        }

        private void ChangeGraphicQuality(GraphicQuality value)
        {
            _currentSettingsModel.GraphicSettings.GraphicQuality.Value = value;
        }

        private void ChangeScreenResolution(int value)
        {
            _currentSettingsModel.GraphicSettings.ResolutionModel.CurrentResolutionIndex.Value = value;
        }

        private void ChangeScreenConfiguration(ScreenConfiguration value)
        {
            _currentSettingsModel.GraphicSettings.ScreenConfiguration.Value = value;
            // Previewed through the menu presenter only when one was accepted by
            // SetUIMenuPresenter.
            _uiMenuPresenter?.ChangeScreenConfiguration(value);
        }

        private void ChangeGeneralVolume(float value)
        {
            _currentSettingsModel.SoundSettings.GeneralVolume.Value = value;
        }

        private void ChangeSoundsVolume(float value)
        {
            _currentSettingsModel.SoundSettings.SoundsVolume.Value = value;
        }

        private void ChangeMusicVolume(float value)
        {
            _currentSettingsModel.SoundSettings.MusicVolume.Value = value;
        }

        /// <summary>
        /// Order matters: both models take the default values before ResetSettingsToDefault runs on
        /// the saved model, and UpdateRelatedSettings then re-applies theme, style and screen
        /// configuration from the saved model so the previews match the new values. No Accept is
        /// needed for a default reset to reach the saved model.
        /// </summary>
        private void ResetAllChangesToDefault()
        {
            _savedSettingsModel.UpdateModel(_defaultSettingsModel);
            _currentSettingsModel.UpdateModel(_defaultSettingsModel);
            _savedSettingsModel.ResetSettingsToDefault();
            UpdateRelatedSettings();
        }

        /// <summary>
        /// Only closes settings when they were opened from the game; in the menu this does nothing.
        /// </summary>
        private void Back()
        {
            _uiGamePresenter?.HideSettings();
        }

        /// <summary>
        /// Runs on every hide of the view: unsaved edits in the working copy are dropped by copying
        /// the saved model over it, then previews are rolled back. Because the view raises this
        /// before its back event, closing via the back button also discards unaccepted changes.
        /// </summary>
        private void ResetAllChanges()
        {
            _currentSettingsModel.UpdateModel(_savedSettingsModel);
            _savedSettingsModel.ResetSettings();
            UpdateRelatedSettings();
        }

        /// <summary>
        /// Copies the working copy into the saved model; any ValueChanged the saved model's fields
        /// raise then flows to the view through the bindings made in SubscribeModelEvents. The
        /// working copy is kept, so further edits continue from the accepted values.
        /// </summary>
        private void SaveAllChanges()
        {
            _savedSettingsModel.UpdateModel(_currentSettingsModel);
            _savedSettingsModel.ChangeSettings();
        }

        #endregion ViewEvents

        #region ModelEvents

        /// <summary>
        /// Each view event maps to one handler for the same setting; accept, default, back and hide
        /// map to the save, default-reset, back and revert actions.
        /// </summary>
        private void SubscribeViewEvents()
        {
            _settingsView.OnMouseSensitivityChange += ChangeMouseSensitivity;
            _settingsView.OnGammaChange += ChangeGamma;
            _settingsView.OnColorThemeChange += ChangeColorTheme;
            _settingsView.OnLanguageChange += ChangeLanguage;
            _settingsView.OnInterfaceStyleChange += ChangeInterfaceStyle;
            _settingsView.OnHighlightingMovesChange += ChangeHighlightingMoves;
            _settingsView.OnOutlineFiguresChange += ChangeOutlineFigures;
            _settingsView.OnOutlineColorChange += ChangeOutlineColor;
            _settingsView.OnOutlineWidthChange += ChangeOutlineWidth;
            _settingsView.OnOutlineAlphaChange += ChangeOutlineAlpha;
            _settingsView.OnGraphicQualityChange += ChangeGraphicQuality;
            _settingsView.OnScreenResolutionChange += ChangeScreenResolution;
            _settingsView.OnScreenConfigurationChange += ChangeScreenConfiguration;
            _settingsView.OnGeneralVolumeChange += ChangeGeneralVolume;
            _settingsView.OnSoundsVolumeChange += ChangeSoundsVolume;
            _settingsView.OnMusicVolumeChange += ChangeMusicVolume;
            _settingsView.OnAcceptClick += SaveAllChanges;
            _settingsView.OnDefaultClick += ResetAllChangesToDefault;
            _settingsView.OnBackClick += Back;
            _settingsView.OnHideView += ResetAllChanges;
        }
        /// <summary>
        /// Binds each field of the saved model to the matching view method, whose signature takes
        /// the current and previous value; graphic quality maps to ChangeGraphicSettings. Logs and
        /// binds nothing when there is no saved model.
        /// </summary>
        private void SubscribeModelEvents()
        {
            if (_savedSettingsModel == null)
            {
                ValravioLogger.Log(LogType.SkyWhiteChess, $"Class: '{nameof(SettingsPresenter)}', Method: '{nameof(SubscribeModelEvents)}', Message: '{nameof(_savedSettingsModel)} == null'");
                return;
            }
            _savedSettingsModel.ControlSettings.MouseSensitivity.ValueChanged += _settingsView.ChangeMouseSensitivity;
            _savedSettingsModel.InterfaceSettings.Gamma.ValueChanged += _settingsView.ChangeGamma;
            _savedSettingsModel.InterfaceSettings.ColorThemesName.ValueChanged += _settingsView.ChangeColorTheme;
            _savedSettingsModel.InterfaceSettings.Language.ValueChanged += _settingsView.ChangeLanguage;
            _savedSettingsModel.InterfaceSettings.InterfaceStyle.ValueChanged += _settingsView.ChangeInterfaceStyle;
            _savedSettingsModel.GameSettings.HighlightingMoves.ValueChanged += _settingsView.ChangeHighlightingMoves;
            _savedSettingsModel.GameSettings.OutlineFigures.ValueChanged += _settingsView.ChangeOutlineFigures;
            _savedSettingsModel.GameSettings.OutlineColor.ValueChanged += _settingsView.ChangeOutlineColor;
            _savedSettingsModel.GameSettings.OutlineWidth.ValueChanged += _settingsView.ChangeOutlineWidth;
            _savedSettingsModel.GameSettings.OutlineAlpha.ValueChanged += _settingsView.ChangeOutlineAlpha;
            _savedSettingsModel.GraphicSettings.GraphicQuality.ValueChanged += _settingsView.ChangeGraphicSettings;
            _savedSettingsModel.GraphicSettings.ResolutionModel.CurrentResolutionIndex.ValueChanged += _settingsView.ChangeScreenResolution;
            _savedSettingsModel.GraphicSettings.ScreenConfiguration.ValueChanged += _settingsView.ChangeScreenConfiguration;
            _savedSettingsModel.SoundSettings.GeneralVolume.ValueChanged += _settingsView.ChangeGeneralVolume;
            _savedSettingsModel.SoundSettings.SoundsVolume.ValueChanged += _settingsView.ChangeSoundsVolume;
            _savedSettingsModel.SoundSettings.MusicVolume.ValueChanged += _settingsView.ChangeMusicVolume;
        }
        
        #endregion ModelEvents

        #endregion Subscribe

        #region Unsubscribe

        /// <summary>
        /// Mirrors SubscribeViewEvents with -=; removing a handler that is not attached does
        /// nothing.
        /// </summary>
        private void UnsubscribeViewEvents()
        {
            _settingsView.OnMouseSensitivityChange -= ChangeMouseSensitivity;
            _settingsView.OnGammaChange -= ChangeGamma;
            _settingsView.OnColorThemeChange -= ChangeColorTheme;
            _settingsView.OnLanguageChange -= ChangeLanguage;
            _settingsView.OnInterfaceStyleChange -= ChangeInterfaceStyle;
            _settingsView.OnHighlightingMovesChange -= ChangeHighlightingMoves;
            _settingsView.OnOutlineFiguresChange -= ChangeOutlineFigures;
            _settingsView.OnOutlineColorChange -= ChangeOutlineColor;
            _settingsView.OnOutlineWidthChange -= ChangeOutlineWidth;
            _settingsView.OnOutlineAlphaChange -= ChangeOutlineAlpha;
            _settingsView.OnGraphicQualityChange -= ChangeGraphicQuality;
            _settingsView.OnScreenResolutionChange -= ChangeScreenResolution;
            _settingsView.OnScreenConfigurationChange -= ChangeScreenConfiguration;
            _settingsView.OnGeneralVolumeChange -= ChangeGeneralVolume;
            _settingsView.OnSoundsVolumeChange -= ChangeSoundsVolume;
            _settingsView.OnMusicVolumeChange -= ChangeMusicVolume;
            _settingsView.OnAcceptClick -= SaveAllChanges;
            _settingsView.OnDefaultClick -= ResetAllChangesToDefault;
            _settingsView.OnHideView -= ResetAllChanges;
        }
        /// <summary>
        /// Mirrors SubscribeModelEvents and needs the same view instance, since -= only removes a
        /// delegate equal to the one added, meaning the same target and method.
        /// </summary>
        private void UnsubscribeModelEvents()
        {
            if (_savedSettingsModel == null)
            {
                ValravioLogger.Log(LogType.SkyWhiteChess, $"Class: '{nameof(SettingsPresenter)}', Method: '{nameof(SubscribeModelEvents)}', Message: '{nameof(_savedSettingsModel)} == null'");
                return;
            }
            _savedSettingsModel.ControlSettings.MouseSensitivity.ValueChanged -= _settingsView.ChangeMouseSensitivity;
            _savedSettingsModel.InterfaceSettings.Gamma.ValueChanged -= _settingsView.ChangeGamma;
            _savedSettingsModel.InterfaceSettings.ColorThemesName.ValueChanged -= _settingsView.ChangeColorTheme;
            _savedSettingsModel.InterfaceSettings.Language.ValueChanged -= _settingsView.ChangeLanguage;
            _savedSettingsModel.InterfaceSettings.InterfaceStyle.ValueChanged -= _settingsView.ChangeInterfaceStyle;
            _savedSettingsModel.GameSettings.HighlightingMoves.ValueChanged -= _settingsView.ChangeHighlightingMoves;
            _savedSettingsModel.GameSettings.OutlineFigures.ValueChanged -= _settingsView.ChangeOutlineFigures;
            _savedSettingsModel.GameSettings.OutlineColor.ValueChanged -= _settingsView.ChangeOutlineColor;
            _savedSettingsModel.GameSettings.OutlineWidth.ValueChanged -= _settingsView.ChangeOutlineWidth;
            _savedSettingsModel.GameSettings.OutlineAlpha.ValueChanged -= _settingsView.ChangeOutlineAlpha;
            _savedSettingsModel.GraphicSettings.GraphicQuality.ValueChanged -= _settingsView.ChangeGraphicSettings;
            _savedSettingsModel.GraphicSettings.ResolutionModel.CurrentResolutionIndex.ValueChanged -= _settingsView.ChangeScreenResolution;
            _savedSettingsModel.GraphicSettings.ScreenConfiguration.ValueChanged -= _settingsView.ChangeScreenConfiguration;
            _savedSettingsModel.SoundSettings.GeneralVolume.ValueChanged -= _settingsView.ChangeGeneralVolume;
            _savedSettingsModel.SoundSettings.SoundsVolume.ValueChanged -= _settingsView.ChangeSoundsVolume;
            _savedSettingsModel.SoundSettings.MusicVolume.ValueChanged -= _settingsView.ChangeMusicVolume;
        }

        #endregion Unsubscribe

        /// <summary>
        /// Re-applies the settings whose changes were previewed live, taking the saved model as the
        /// source, and refreshes every view section so the widgets show saved values rather than
        /// the discarded edits.
        /// </summary>
        private void UpdateRelatedSettings()
        {
            ThemeData.ChangeColorTheme(_savedSettingsModel.InterfaceSettings.ColorThemesName);
            _settingsView.UpdateStates(_savedSettingsModel);
            _uiGamePresenter?.ChangeInterfaceStyle(_savedSettingsModel.InterfaceSettings.InterfaceStyle);
            _uiMenuPresenter?.ChangeScreenConfiguration(_savedSettingsModel.GraphicSettings.ScreenConfiguration.Value);
        }
    }
}
