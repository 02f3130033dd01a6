/*
 * Paints an Image, a TMP text or both on the same object with one colour from the selected theme,
 * and repaints whenever the theme changes. The inspector picks a colour group and, within it, a
 * named colour. SetColor looks the colour up by casting the theme, the group and the name to array
 * indices. Painting happens once on enable and again on each theme-change event until the
 * component is disabled.
 */
using System;
using TMPro;
using UI.Data;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class ColorPainter : MonoBehaviour
    {
        // При редактировании не забудь про метод SetupComponent!

        [SerializeField]
        private bool _haveImage = false;

        [SerializeField]
        [NaughtyAttributes.ShowIf(nameof(_haveImage))]
        private Image _image = null;
        
        /// <summary>
        /// The two have-flags only control which fields the inspector shows; SetColor checks the
        /// references for null and ignores the flags.
        /// </summary>
        [SerializeField]
        private bool _haveText = false;

        [SerializeField]
        [NaughtyAttributes.ShowIf(nameof(_haveText))]
        private TMP_Text _text = null;

        [Space]
        [SerializeField]
        private ColorsGroup _colorsGroup = default;

        [SerializeField]
        [NaughtyAttributes.ShowIf(nameof(_colorsGroup), ColorsGroup.Base)]
        private BaseColorsNames _baseColors = default;

        [SerializeField]
        [NaughtyAttributes.ShowIf(nameof(_colorsGroup), ColorsGroup.Text)]
        private TextColorsNames _textColors = default;
        
        [SerializeField]
        [NaughtyAttributes.ShowIf(nameof(_colorsGroup), ColorsGroup.Interactive)]
        private InteractiveColorsNames _interactiveColors = default;

        [SerializeField]
        [NaughtyAttributes.ShowIf(nameof(_colorsGroup), ColorsGroup.Additional)]
        private AdditionalColorsNames _additionalColors = default;

        [SerializeField]
        [NaughtyAttributes.ShowIf(nameof(_colorsGroup), ColorsGroup.Blackout)]
        private BlackoutColorsNames _blackoutColors = default;

        /// <summary>
        /// Runs from an inspector button. It takes the Image and TMP_Text from this object,
        /// overwriting an assigned reference with null when that component is missing. It sets a
        /// flag true for each component it finds but never resets a flag to false.
        /// </summary>
        [NaughtyAttributes.Button]
        private void SetupComponent()
        {
            _image = gameObject.GetComponent<Image>();
            if (_image != null)
            {
                _haveImage = true;
            }
            _text = gameObject.GetComponent<TMP_Text>();
            if (_text != null)
            {
                _haveText = true;
            }
        }

        private void OnEnable()
        {
            SetColor();
            // The handler is removed in OnDisable, so each enable adds exactly one subscription
            // and a disabled or destroyed painter is not repainted by theme changes.
            ThemeData.OnColorThemeChange += SetColor;
        }

        private void OnDisable()
        {
            ThemeData.OnColorThemeChange -= SetColor;
        }

        private void SetColor()
        {
            try
            {
                Color color = Color.white;

                // A group with no case below leaves the colour white.
                switch (_colorsGroup)
                {
                    case ColorsGroup.Base:
                        // The enum values must line up with the order of the theme's group and
                        // colour arrays; a mismatch throws IndexOutOfRangeException, which the
                        // catch logs and rethrows.
                        color = ThemeData.ColorThemes[(int)ThemeData.SelectedColorTheme].ColorGroups[(int)_colorsGroup].Colors[(int)_baseColors];
                        break;
                    case ColorsGroup.Text:
                        color = ThemeData.ColorThemes[(int)ThemeData.SelectedColorTheme].ColorGroups[(int)_colorsGroup].Colors[(int)_textColors];
                        break;
                    case ColorsGroup.Interactive:
                        color = ThemeData.ColorThemes[(int)ThemeData.SelectedColorTheme].ColorGroups[(int)_colorsGroup].Colors[(int)_interactiveColors];
                        break;
                    case ColorsGroup.Additional:
                        color = ThemeData.ColorThemes[(int)ThemeData.SelectedColorTheme].ColorGroups[(int)_colorsGroup].Colors[(int)_additionalColors];
                        break;
                    case ColorsGroup.Blackout:
                        color = ThemeData.ColorThemes[(int)ThemeData.SelectedColorTheme].ColorGroups[(int)_colorsGroup].Colors[(int)_blackoutColors];
                        break;
                }

                // Colours are assigned only when they differ, so an unchanged theme does not
                // reassign them.
                if (_image != null && _image.color != color)
                {
                    _image.color = color;
                }
                if (_text != null && _text.color != color)
                {
                    _text.color = color;
                }
            }
            catch (Exception ex)
            {
                Classes.ValravioLogger.Log(1, "Class: 'ColorPainter', Method: 'SetColor', Message: 'catch'");
                Console.WriteLine(ex);
                throw;
            }
        }
    }
}
