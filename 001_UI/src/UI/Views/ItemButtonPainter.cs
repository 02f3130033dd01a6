/*
 * Applies theme colors to a Unity Button's ColorBlock on Awake and again on every ThemeData color
 * theme change, and detaches from that event on destroy.
 */
using UI.Data;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Views
{
    public class ItemButtonPainter : MonoBehaviour
    {
        [SerializeField] private Button _button;

        private void Awake()
        {
            SetButtonColors();
            // The event is reached through the ThemeData type, so it is static and must be removed
            // in OnDestroy to stop calls on a destroyed component.
            ThemeData.OnColorThemeChange += SetButtonColors;
        }

        private void OnDestroy() =>
            ThemeData.OnColorThemeChange -= SetButtonColors;

        /// <summary>
        /// Pressed and disabled reuse the normal shade (ButtonState.BaseEmpty), so only hover
        /// and selection change the button's look.
        /// </summary>
        private void SetButtonColors()
        {
            // ColorBlock is a struct, so it is edited as a copy and assigned back to take effect.
            var colorBlock = _button.colors;

            colorBlock.normalColor = ThemeData.GetElementColor(ColorsGroup.Interactive, (int)ButtonState.BaseEmpty);
            colorBlock.highlightedColor = ThemeData.GetElementColor(ColorsGroup.Interactive, 3);
            colorBlock.pressedColor = ThemeData.GetElementColor(ColorsGroup.Interactive, (int)ButtonState.BaseEmpty);
            colorBlock.selectedColor = ThemeData.GetElementColor(ColorsGroup.Interactive, (int)ButtonState.Selected);
            colorBlock.disabledColor = ThemeData.GetElementColor(ColorsGroup.Interactive, (int)ButtonState.BaseEmpty);

            _button.colors = colorBlock;
        }
    }
}
