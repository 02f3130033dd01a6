/*
 * Groups all user settings into control, interface, game, graphic and sound sections whose values
 * are observables, plus an IsDefault flag. The constructor gives every observable and the
 * resolution model a fresh instance, so a new model can be bound to at once. ChangeSettings,
 * ResetSettings and ResetSettingsToDefault only raise their matching events; this class holds no
 * logic for applying or resetting values.
 */
using System;
using UI.Data;
using UnityEngine;

namespace UI
{
    public class SettingsModel : IModel
    {
        public ControlSettingsModel ControlSettings;
        public InterfaceSettingsModel InterfaceSettings;
        public GameSettingsModel GameSettings;
        public GraphicSettingsModel GraphicSettings;
        public SoundSettingsModel SoundSettings;
        /// <summary>
        /// Not set anywhere in this class, so it stays false unless a caller assigns it.
        /// </summary>
        public bool IsDefault;

        public event Action OnChangeSettings;
        public event Action OnResetSettings;
        public event Action OnResetSettingsToDefault;

        /// <summary>
        /// SettingsModelExtension.CloneModel uses this constructor too, then replaces all five
        /// sections through its initializer.
        /// </summary>
        public SettingsModel()
        {
            ControlSettings = new ControlSettingsModel
            {
                MouseSensitivity = new Observable<float>()
            };

            InterfaceSettings = new InterfaceSettingsModel
            {
                Gamma = new Observable<float>(),
                ColorThemesName = new Observable<ColorThemesName>(),
                Language = new Observable<Language>(),
                InterfaceStyle = new Observable<InterfaceStyle>(),
            };

            GameSettings = new GameSettingsModel
            {
                HighlightingMoves = new Observable<bool>(),
                OutlineFigures = new Observable<bool>(),
                OutlineColor = new Observable<Color>(),
                OutlineWidth = new Observable<float>(),
                OutlineAlpha = new Observable<float>()
            };

            GraphicSettings = new GraphicSettingsModel
            {
                GraphicQuality = new Observable<GraphicQuality>(),
                ResolutionModel = new ResolutionModel(),
                ScreenConfiguration = new Observable<ScreenConfiguration>(),
            };

            SoundSettings = new SoundSettingsModel
            {
                GeneralVolume = new Observable<float>(),
                SoundsVolume = new Observable<float>(),
                MusicVolume = new Observable<float>()
            };
        }

        /// <summary>
        /// The null-conditional invoke makes each of these a no-op when nobody has subscribed.
        /// </summary>
        public void ChangeSettings()
        {
            OnChangeSettings?.Invoke();
        }

        public void ResetSettings()
        {
            OnResetSettings?.Invoke();
        }

        public void ResetSettingsToDefault()
        {
            OnResetSettingsToDefault?.Invoke();
        }
    }
}
