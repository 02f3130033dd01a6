using UI.Data;

namespace UI
{
    public static class SettingsModelExtension
    {
        /// <summary>
        /// Copies values from the second argument into the receiver, which is the opposite of what
        /// the parameter names suggest.
        /// </summary>
        public static void UpdateModel(this SettingsModel updatedSettingsModel, SettingsModel settingsModelToUpdate)
        {
            // Assigning through Value keeps the receiver's observable instances, so existing
            // subscribers are notified instead of being detached.
            updatedSettingsModel.ControlSettings.MouseSensitivity.Value = settingsModelToUpdate.ControlSettings.MouseSensitivity.Value;
            
            updatedSettingsModel.GameSettings.OutlineAlpha.Value = settingsModelToUpdate.GameSettings.OutlineAlpha.Value;
            updatedSettingsModel.GameSettings.OutlineWidth.Value = settingsModelToUpdate.GameSettings.OutlineWidth.Value;
            updatedSettingsModel.GameSettings.HighlightingMoves.Value = settingsModelToUpdate.GameSettings.HighlightingMoves.Value;
            updatedSettingsModel.GameSettings.OutlineColor.Value = settingsModelToUpdate.GameSettings.OutlineColor.Value;
            updatedSettingsModel.GameSettings.OutlineFigures.Value = settingsModelToUpdate.GameSettings.OutlineFigures.Value;
            
            updatedSettingsModel.GraphicSettings.GraphicQuality.Value = settingsModelToUpdate.GraphicSettings.GraphicQuality.Value;
            // Only the selected resolution index is copied. The rest of the ResolutionModel is
            // left as it was.
            updatedSettingsModel.GraphicSettings.ResolutionModel.CurrentResolutionIndex.Value = settingsModelToUpdate.GraphicSettings.ResolutionModel.CurrentResolutionIndex.Value;
            updatedSettingsModel.GraphicSettings.ScreenConfiguration.Value = settingsModelToUpdate.GraphicSettings.ScreenConfiguration.Value;
            
            updatedSettingsModel.InterfaceSettings.Gamma.Value = settingsModelToUpdate.InterfaceSettings.Gamma.Value;
            updatedSettingsModel.InterfaceSettings.Language.Value = settingsModelToUpdate.InterfaceSettings.Language.Value;
            updatedSettingsModel.InterfaceSettings.InterfaceStyle.Value = settingsModelToUpdate.InterfaceSettings.InterfaceStyle.Value;
            updatedSettingsModel.InterfaceSettings.ColorThemesName.Value = settingsModelToUpdate.InterfaceSettings.ColorThemesName.Value;
            
            updatedSettingsModel.SoundSettings.GeneralVolume.Value = settingsModelToUpdate.SoundSettings.GeneralVolume.Value;
            updatedSettingsModel.SoundSettings.MusicVolume.Value = settingsModelToUpdate.SoundSettings.MusicVolume.Value;
            updatedSettingsModel.SoundSettings.SoundsVolume.Value = settingsModelToUpdate.SoundSettings.SoundsVolume.Value;
        }
        
        /// <summary>
        /// Builds a new model from the current values. The object initializer replaces the
        /// observables created by the constructor.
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
