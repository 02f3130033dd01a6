using UnityEngine;
using System.Collections.Generic;
using Random = UnityEngine.Random;

namespace UI.Data
{
    /// <summary>
    /// Builds a settings model filled with fixed test values.
    /// </summary>
    public class ModelSettingsAssistant
    {
        public SettingsModel GetTestSettingsModel()
        {
            // Every observable is created here, so consumers can subscribe without null checks.
            // The theme comes from ThemeData, which requires the theme asset to be loaded.
            SettingsModel settingsModel = new SettingsModel
            {
                ControlSettings = new ControlSettingsModel()
                {
                    MouseSensitivity = (Observable<float>)0.5f
                },
                InterfaceSettings = new InterfaceSettingsModel()
                {
                    Gamma = (Observable<float>)0.5f,
                    ColorThemesName = (Observable<ColorThemesName>)ThemeData.SelectedColorTheme,
                    Language = (Observable<Language>)Language.Russian,
                    InterfaceStyle = (Observable<InterfaceStyle>)InterfaceStyle.Classic
                },
                GameSettings = new GameSettingsModel()
                {
                    HighlightingMoves = (Observable<bool>)true,
                    OutlineFigures = (Observable<bool>)false,
                    OutlineColor = new Observable<Color>(),
                    OutlineWidth = (Observable<float>)0.5f,
                    OutlineAlpha = (Observable<float>)0.5f,
                },
                GraphicSettings = new GraphicSettingsModel()
                {
                    GraphicQuality = new Observable<GraphicQuality>() { Value = GraphicQuality.High },
                    ResolutionModel = new ResolutionModel()
                    {
                        Resolutions = new List<Resolution>()
                        {
                            new Resolution()
                            {
                                // Resolution index 0 selects this 1920x1080 entry.
                                width = 1920, height = 1080
                            },
                            new Resolution()
                            {
                                width = 2560, height = 1440,
                            }
                        },
                        CurrentResolutionIndex = (Observable<int>)0
                    },
                    ScreenConfiguration = new Observable<ScreenConfiguration>() { Value = ScreenConfiguration.Fullscreen}
                },
                SoundSettings = new SoundSettingsModel()
                {
                    GeneralVolume = (Observable<float>)0.5f,
                    SoundsVolume = (Observable<float>)0.5f,
                    MusicVolume = (Observable<float>)0.5f
                }
            };
            return settingsModel;
        }
    }
}
