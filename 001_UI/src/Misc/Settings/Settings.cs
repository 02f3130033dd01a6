/*
 * Declares the shape of the persisted settings tree. The root holds groups, and groups hold nested
 * groups or Field<T> leaves. SettingsObjectGenerator walks these attributes by reflection to build
 * the object and keys each leaf by its path of field names, such as ROOT:Graphics:ResolutionIndex.
 * A value passed to SettingsField becomes the leaf's default; without one, the default of the
 * value type is used.
 */
using UI.Data;
using UnityEngine;

namespace Misc.Settings
{
    [SettingsRoot]
    public class Settings
    {
        [SettingsField]
        public Controls Controls;
        [SettingsField]
        public Interface Interface;
        [SettingsField]
        public Game Game;
        /// <summary>
        /// The key path uses the member name Ui, not the type name UI.
        /// </summary>
        [SettingsField]
        public UI Ui;
        [SettingsField]
        public Graphics Graphics;
        [SettingsField]
        public Sound Sound;
    }
    
    [SettingsGroup]
    public class Controls
    {
        [SettingsField(0.5f)]
        public Field<float> MouseSensitivity;
    }
    
    [SettingsGroup]
    public class Interface
    {
        [SettingsField(0.5f)]
        public Field<float> Gamma;

        /// <summary>
        /// Stored as an integer and cast to ColorThemesName when loaded into the UI model.
        /// </summary>
        [SettingsField(0)]
        public Field<int> ColorThemeIndex;

        [SettingsField(0)]
        public Field<int> LanguageIndex;

        [SettingsField(0)]
        public Field<int> StyleIndex;
    }
    
    [SettingsGroup]
    public class UI
    {
        [SettingsField]
        public Field<ColorThemesName> ThemeName;
    }

    [SettingsGroup]
    public class Game
    {
        [SettingsField] 
        public HighlightSettings Highlight;
        
    }

    [SettingsGroup]
    public class Graphics
    {
        [SettingsField(0)]
        public Field<int> QualityIndex;
        
        /// <summary>
        /// Defaults to -1, which the resolution code treats as a request for the last listed
        /// resolution.
        /// </summary>
        [SettingsField(-1)]
        public Field<int> ResolutionIndex;

        /// <summary>
        /// With no attribute default this starts at 0 and is cast to ScreenConfiguration when
        /// applied.
        /// </summary>
        [SettingsField] 
        public Field<int> DisplayModeIndex;
        

    }

    [SettingsGroup]
    public class Sound
    {
        [SettingsField(0.5f)]
        public Field<float> MasterVolume;
    }

    [SettingsGroup]
    public class HighlightSettings
    {
        [SettingsField] 
        public MoveHighlight Move;
        [SettingsField] 
        public FiguresHighlight Figures;
    }
    
    [SettingsGroup]
    public class MoveHighlight
    {
        [SettingsField(true)]
        public Field<bool> IsEnabled;
    }
    
    [SettingsGroup]
    public class FiguresHighlight
    {
        [SettingsField(true)]
        public Field<bool> IsEnabled;
        /// <summary>
        /// Has no attribute default, so the generator gives it the default of the Color type.
        /// </summary>
        [SettingsField]
        public Field<Color> MainColor;
        [SettingsField(1f)]
        public Field<float> Thickness;
        [SettingsField(1f)]
        public Field<float> Opacity;
    }
}
