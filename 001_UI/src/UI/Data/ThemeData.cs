/*
 * Provides static, theme-aware colour lookup backed by a ThemeDataSerializable asset that holds
 * all colour themes and the selected theme name. The asset's constructor records the first
 * instance in Instance. ThemeData's static constructor caches it on first use, so the asset must
 * be loaded before any ThemeData member is touched. A colour is found by three indices: the
 * selected theme, then the colour group, then the colour number. ChangeColorTheme updates the
 * asset and then raises OnColorThemeChange so subscribers such as ButtonPainter can repaint.
 */
using UnityEngine;
using System.Collections.Generic;

namespace UI.Data
{
    public static class ThemeData
    {
        /// <summary>
        /// Cached once by the static constructor; a later change to Instance is not seen here.
        /// </summary>
        private static ThemeDataSerializable ThemeDataSerializable;
        public static List<ColorTheme> ColorThemes { get => ThemeDataSerializable.ColorThemes; }
        public static ColorThemesName SelectedColorTheme { get => ThemeDataSerializable.SelectedColorTheme; }

        /// <summary>
        /// Static event: a subscriber must remove its handler itself, or the event keeps calling a
        /// destroyed object.
        /// </summary>
        public static System.Action OnColorThemeChange;

        static ThemeData()
        {
            ThemeDataSerializable = 
                ThemeDataSerializable.Instance;
        }

        /// <summary>
        /// Indexes three levels by value: the theme's list position equals its ColorThemesName
        /// value, and the group's position equals its ColorsGroup value. For example, theme 1,
        /// group 2 and number 3 read ColorThemes[1].ColorGroups[2].Colors[3]. A list shorter than
        /// any index throws ArgumentOutOfRangeException.
        /// </summary>
        public static Color GetElementColor(ColorsGroup colorGroup, int colorNumber)
        {
            return ColorThemes[(int)SelectedColorTheme].ColorGroups[(int)colorGroup].Colors[colorNumber];
        }

        /// <summary>
        /// Same lookup, returned by ColorUtility.ToHtmlStringRGB as a six-digit RRGGBB hex string
        /// with no leading '#' and no alpha.
        /// </summary>
        public static string GetElementHexColor(ColorsGroup colorGroup, int colorNumber)
        {
            return ColorUtility.ToHtmlStringRGB(ColorThemes[(int)SelectedColorTheme].ColorGroups[(int)colorGroup].Colors[colorNumber]);
        }

        /// <summary>
        /// Stores the new selection before raising the event, so handlers already read the new
        /// theme's colours.
        /// </summary>
        public static void ChangeColorTheme(ColorThemesName colorThemesName)
        {
            ThemeDataSerializable.ChangeColorTheme(colorThemesName);
            OnColorThemeChange?.Invoke();
        }
    }

    [CreateAssetMenu(menuName = "Data/ThemeData")]
    public class ThemeDataSerializable : ScriptableObject
    {
        public static ThemeDataSerializable Instance;

        [SerializeField]
        private List<ColorTheme> _colorThemes;
        [SerializeField]
        private ColorThemesName selectedColorTheme;

        public List<ColorTheme> ColorThemes { get => _colorThemes; }
        public ColorThemesName SelectedColorTheme { get => selectedColorTheme; }

        /// <summary>
        /// Unity runs this when it creates or loads the asset; only the first instance becomes
        /// Instance.
        /// </summary>
        public ThemeDataSerializable()
        {
            if (Instance == null)
            {
                Instance = this;
            }
        }

        /// <summary>
        /// Changes only the stored selection; calling this directly does not raise
        /// ThemeData.OnColorThemeChange.
        /// </summary>
        public void ChangeColorTheme(ColorThemesName colorThemesName)
        {
            selectedColorTheme = colorThemesName;
        }
    }

    /// <summary>
    /// Named colour sets like this are serialized for editing in the Inspector; GetElementColor
    /// reads ColorGroups, not these fields.
    /// </summary>
    [System.Serializable]
    public class AdditionalColors
    {
        public Color HalfWhite50;
        public Color White5;
        public Color White10;
        public Color Active5;
        public Color Active10;
        public Color Active20;
        public Color Online100;
        public Color ActiveElement60;
        public Color DefaultContext25;
        public Color SystemMessage50;
        public Color HighlightContext50;
        public Color DisableContext90;
        public Color Handicap100;
        public Color Element75;
    }

    [System.Serializable]
    public class BaseColors
    {
        public List<Color> _colors;
        public Color Background;
        public Color Substrate;
        public Color WhiteAccent;
        public Color ActiveElement;
        public Color Accent;
        public Color Header;
        public Color BaseElement;
        public Color Blackout;
    }

    [System.Serializable]
    public class BlackoutColors
    {
        public Color BlackoutBDefault10;
        public Color BlackoutBHighlight15;
        public Color BlackoutBClick30;
        public Color BlackoutAHighlight10;
        public Color BlackoutAClick25;
        public Color SeparatingElement25;
    }

    [System.Serializable]
    public class ColorTheme
    {
        /// <summary>
        /// Indexed by ColorsGroup value in GetElementColor, so the list order must match that enum.
        /// </summary>
        public List<ColorGroup> ColorGroups;
        public BaseColors BaseColors;
        public TextColors TextColors;
        public InteractiveColors InteractiveColors;
        public AdditionalColors AdditionalColors;
        public BlackoutColors BlackoutColors;
    }

    [System.Serializable]
    public class ColorGroup
    {
        /// <summary>
        /// Indexed by the colour number passed to GetElementColor.
        /// </summary>
        public List<Color> Colors;
    }

    [System.Serializable]
    public class InteractiveColors
    {
        public Color WhiteDefaultIcon90;
        public Color WhiteClear0;
        public Color WhiteHighlight10;
        public Color WhiteSelected15;
        public Color Scroll20;
        public Color ActiveClick20;
        public Color ActiveElement100;
        public Color Accent100;
        public Color AccentClick100;
        public Color AccentOutline30;
        public Color Element50;
        public Color Element100;
        public Color Element1Highlight100;
        public Color ElementClick100;
        public Color OutlineDisable30;
        public Color FillDisableElement75;
        public Color FillDisable100;
        public Color ElementDisable100;
        public Color Fill75;
        public Color DarkDefaultIcon90;
        public Color DarkHighlight80;
        public Color DarkClick100;
        public Color Error75;
        public Color Error25;
        public Color Deactivate100;
        public Color Deactivate15;
        public Color Activate100;
        public Color Activate15;
    }
    
}
