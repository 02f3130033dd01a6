/*
 * Builds a new SettingsModel filled with fixed test values for the control, interface, game,
 * graphics and sound groups. This lets the UI run without loaded settings.
 */
using UnityEngine;
using System.Collections.Generic;
using Random = UnityEngine.Random;

namespace UI.Data
{
    public class ModelSettingsAssistant
    {
        public SettingsModel GetTestSettingsModel()
        {
            // Plain values such as 0.5f, true and enum members are assigned straight to Observable
            // fields, which relies on an implicit conversion on Observable. Reading
            // ThemeData.SelectedColorTheme runs ThemeData's static constructor, so the theme asset
            // must already be loaded. OutlineColor is left at its default value.
            SettingsModel settingsModel = new SettingsModel
            {
                ControlSettings = new ControlSettingsModel()
                {
                    MouseSensitivity = 0.5f
                },
                InterfaceSettings = new InterfaceSettingsModel()
                {
                    Gamma = 0.5f,
                    ColorThemesName = ThemeData.SelectedColorTheme,
                    Language = Language.Russian,
                    InterfaceStyle = InterfaceStyle.Classic
                },
                GameSettings = new GameSettingsModel()
                {
                    HighlightingMoves = true,
                    OutlineFigures = false,
                    OutlineColor = new Observable<Color>(),
                    OutlineWidth = 0.5f,
                    OutlineAlpha = 0.5f,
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
                                // Two resolutions are listed, and CurrentResolutionIndex 0 selects
                                // the first, 1920x1080. The int 0 also converts implicitly into
                                // the observable index.
                                width = 1920, height = 1080
                            },
                            new Resolution()
                            {
                                width = 2560, height = 1440,
                            }
                        },
                        CurrentResolutionIndex = 0
                    },
                    ScreenConfiguration = new Observable<ScreenConfiguration>() { Value = ScreenConfiguration.Fullscreen}
                },
                SoundSettings = new SoundSettingsModel()
                {
                    GeneralVolume = 0.5f,
                    SoundsVolume = 0.5f,
                    MusicVolume = 0.5f
                }
            };
            // Each call builds new model objects, so changes to one result do not affect another.
            return settingsModel;
        }
    }
}
