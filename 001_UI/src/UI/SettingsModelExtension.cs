/*
 * Helpers for moving settings values between two models. UpdateModel writes each source value into
 * the target's existing observables, so anything bound to the target stays attached and sees the
 * new values. For example, with a source mouse sensitivity of 1.5 and a target of 1.0, the target
 * keeps the same observable object but its Value becomes 1.5. CloneModel builds a separate model
 * with new section objects filled from the current values. Neither method copies IsDefault or
 * event handlers. Both throw if a model or one of its sections is null.
 */
using UI.Data;

namespace UI
{
    public static class SettingsModelExtension
    {
        /// <summary>
        /// Copies values from the second argument into the receiver.
        /// </summary>
        public static void UpdateModel(this SettingsModel targetSettingsModel, SettingsModel sourceSettingsModel)
        {
            // Copies only values, never observable references. The target and source therefore
            // stay independent after the call.
            targetSettingsModel.ControlSettings.MouseSensitivity.Value = sourceSettingsModel.ControlSettings.MouseSensitivity.Value;
            
            targetSettingsModel.GameSettings.OutlineAlpha.Value = sourceSettingsModel.GameSettings.OutlineAlpha.Value;
            targetSettingsModel.GameSettings.OutlineWidth.Value = sourceSettingsModel.GameSettings.OutlineWidth.Value;
            targetSettingsModel.GameSettings.HighlightingMoves.Value = sourceSettingsModel.GameSettings.HighlightingMoves.Value;
            targetSettingsModel.GameSettings.OutlineColor.Value = sourceSettingsModel.GameSettings.OutlineColor.Value;
            targetSettingsModel.GameSettings.OutlineFigures.Value = sourceSettingsModel.GameSettings.OutlineFigures.Value;
            
            targetSettingsModel.GraphicSettings.GraphicQuality.Value = sourceSettingsModel.GraphicSettings.GraphicQuality.Value;
            // Only the selected resolution index is copied. The target's Resolutions list is left
            // as it was, so the index should be valid for that list.
            targetSettingsModel.GraphicSettings.ResolutionModel.CurrentResolutionIndex.Value = sourceSettingsModel.GraphicSettings.ResolutionModel.CurrentResolutionIndex.Value;
            targetSettingsModel.GraphicSettings.ScreenConfiguration.Value = sourceSettingsModel.GraphicSettings.ScreenConfiguration.Value;
            
            targetSettingsModel.InterfaceSettings.Gamma.Value = sourceSettingsModel.InterfaceSettings.Gamma.Value;
            targetSettingsModel.InterfaceSettings.Language.Value = sourceSettingsModel.InterfaceSettings.Language.Value;
            targetSettingsModel.InterfaceSettings.InterfaceStyle.Value = sourceSettingsModel.InterfaceSettings.InterfaceStyle.Value;
            targetSettingsModel.InterfaceSettings.ColorThemesName.Value = sourceSettingsModel.InterfaceSettings.ColorThemesName.Value;
            
            targetSettingsModel.SoundSettings.GeneralVolume.Value = sourceSettingsModel.SoundSettings.GeneralVolume.Value;
            targetSettingsModel.SoundSettings.MusicVolume.Value = sourceSettingsModel.SoundSettings.MusicVolume.Value;
            targetSettingsModel.SoundSettings.SoundsVolume.Value = sourceSettingsModel.SoundSettings.SoundsVolume.Value;
        }
        
        /// <summary>
        /// The SettingsModel constructor first builds full default sections, and the initializer
        /// below then replaces every one. The clone's IsDefault is therefore false whatever the
        /// source says.
        /// </summary>
        public static SettingsModel CloneModel(this SettingsModel currentSettingsModel)
        {
            return new SettingsModel
            {
                ControlSettings = new ControlSettingsModel
                {
                    MouseSensitivity = currentSettingsModel.ControlSettings.MouseSensitivity.Value
                },

                InterfaceSettings = new InterfaceSettingsModel
                {
                    Gamma = currentSettingsModel.InterfaceSettings.Gamma.Value,
                    ColorThemesName = currentSettingsModel.InterfaceSettings.ColorThemesName.Value,
                    Language = currentSettingsModel.InterfaceSettings.Language.Value,
                    InterfaceStyle = currentSettingsModel.InterfaceSettings.InterfaceStyle.Value
                },

                GameSettings = new GameSettingsModel
                {
                    HighlightingMoves = currentSettingsModel.GameSettings.HighlightingMoves.Value,
                    OutlineFigures = currentSettingsModel.GameSettings.OutlineFigures.Value,
                    OutlineColor = currentSettingsModel.GameSettings.OutlineColor.Value,
                    OutlineWidth = currentSettingsModel.GameSettings.OutlineWidth.Value,
                    OutlineAlpha = currentSettingsModel.GameSettings.OutlineAlpha.Value
                },

                GraphicSettings = new GraphicSettingsModel
                {
                    GraphicQuality = currentSettingsModel.GraphicSettings.GraphicQuality.Value,
                    ResolutionModel = new ResolutionModel
                    {
                        Resolutions = currentSettingsModel.GraphicSettings.ResolutionModel.Resolutions,
                        CurrentResolutionIndex = currentSettingsModel.GraphicSettings.ResolutionModel.CurrentResolutionIndex.Value
                    },
                    ScreenConfiguration = currentSettingsModel.GraphicSettings.ScreenConfiguration.Value,
                },

                SoundSettings = new SoundSettingsModel
                {
                    GeneralVolume = currentSettingsModel.SoundSettings.GeneralVolume.Value,
                    SoundsVolume = currentSettingsModel.SoundSettings.SoundsVolume.Value,
                    MusicVolume = currentSettingsModel.SoundSettings.MusicVolume.Value
                }
            };
        }
    }
}
