/*
 * Icon button whose single image is tinted with default, hover and press colours from the theme.
 * The owner must call Initialize: it forwards clicks to OnButtonClick, subscribes SetColors to
 * theme changes and paints the default colour. _isPressed decides what a release shows: the hover
 * colour after a press that is still active, the default colour otherwise.
 */
using JetBrains.Annotations;
using System;
using UI.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.Components
{
    public class IconButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] private Button _button;
        [SerializeField] private Image _icon;

        /// <summary>
        /// Set by SetPressedColors and cleared by SetDefaultColors. Press, then exit, then release
        /// clears it on the exit, so the release paints the default colour.
        /// </summary>
        private bool _isPressed;

        private Color _default;
        private Color _highlighted;
        private Color _pressed;

        public event Action OnButtonClick;

        public void Initialize()
        {
            _button.onClick.AddListener(() => OnButtonClick?.Invoke());

            ThemeData.OnColorThemeChange += SetColors;
            SetColors();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            SetHighlightedColors();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            SetDefaultColors();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            SetPressedColors();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (_isPressed)
            {
                SetHighlightedColors();
                return;
            }

            SetDefaultColors();
        }

        private void SetDefaultColors()
        {
            _isPressed = false;
            _icon.color = _default;
        }

        private void SetHighlightedColors()
        {
            _icon.color = _highlighted;
        }

        private void SetPressedColors()
        {
            _isPressed = true;
            _icon.color = _pressed;
        }


        private void SetColors()
        {
            _default = ThemeData.GetElementColor(ColorsGroup.Base, (int)BaseState.White);
            _highlighted = ThemeData.GetElementColor(ColorsGroup.Base, (int)BaseState.WhiteConst);
            _pressed = ThemeData.GetElementColor(ColorsGroup.Interactive, (int)ButtonState.Click);

            // Repaints with the default colour, which also clears _isPressed, so a theme switch
            // during a press resets the press state.
            SetDefaultColors();
        }

        [UsedImplicitly]
        private void OnDestroy() => ThemeData.OnColorThemeChange -= SetColors;
    }
}
