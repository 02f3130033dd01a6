/*
 * Unity button wrapper that paints its own substrate image and text label from pointer events,
 * using colors read from ThemeData. SetColors caches the default, highlighted, pressed and
 * disabled shades and reapplies them on theme changes. Every painting method except the disabled
 * one does nothing while the button is not interactable. Pressing sets _isPressed, so releasing
 * restores the highlight instead of the default look. Initialize must run before clicks raise
 * OnButtonClick.
 */
using System;
using TMPro;
using UI.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.Views
{
    public class ModeButtonBase : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField]
        protected Button _button;

        [SerializeField]
        private Image _substrate;

        [SerializeField]
        private TMP_Text _label;

        public event Action OnButtonClick;

        /// <summary>
        /// True from pointer down until the default colors are next applied, for example on pointer
        /// exit.
        /// </summary>
        private bool _isPressed;

        private Color _substrateDefault;
        private Color _substrateHighlighted;
        private Color _substratePressed;
        private Color _substrateDisable;

        private Color _labelDefault;
        private Color _labelHighlighted;
        private Color _labelPressed;
        private Color _labelDisabled;

        public virtual void Initialize()
        {
            _button.onClick.AddListener(() => OnButtonClick?.Invoke());
            ThemeData.OnColorThemeChange += SetColors;
            SetColors();
        }

        public void SetLabel(string label)
        {
            _label.text = label;
        }

        public void SetInteractableTrue()
        {
            // Interactable is set before painting, because SetDefaultColors returns early on a
            // non-interactable button.
            _button.interactable = true;
            SetDefaultColors();
        }

        public void SetInteractableFalse()
        {
            // Disabled colors are applied without an interactable check, so they always take
            // effect.
            _button.interactable = false;
            SetDisableColors();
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
            // If the pointer has not left since the press, it is still over the button, so the
            // hover colors return. An exit in between already cleared the flag, and the default
            // look is used.
            if (_isPressed)
            {
                SetHighlightedColors();
                return;
            }

            SetDefaultColors();
        }

        protected void SetColors()
        {
            // Label colors are the same for default, hover and press, and differ only when
            // disabled.
            _substrateDefault = ThemeData.GetElementColor(ColorsGroup.Base, 3);
            _substrateHighlighted = ThemeData.GetElementColor(ColorsGroup.Base, 4);
            _substratePressed = ThemeData.GetElementColor(ColorsGroup.Interactive, (int)ElementColorsInteractive.AccentDarkness);
            _substrateDisable = ThemeData.GetElementColor(ColorsGroup.Interactive, (int)ElementColorsInteractive.Disabled);

            _labelDefault = ThemeData.GetElementColor(ColorsGroup.Text, 10);
            _labelHighlighted = ThemeData.GetElementColor(ColorsGroup.Text, 10);
            _labelPressed = ThemeData.GetElementColor(ColorsGroup.Text, 10);
            _labelDisabled = ThemeData.GetElementColor(ColorsGroup.Text, 7);

            // Repaints at once for the current state, so a theme switch shows immediately.
            if (_button.interactable)
            {
                SetDefaultColors();
            }
            else
            {
                SetDisableColors();
            }
        }

        protected void SetDefaultColors()
        {
            if (!_button.interactable)
            {
                return;
            }

            _isPressed = false;
            _substrate.color = _substrateDefault;
            _label.color = _labelDefault;
        }

        protected void SetPressedColors()
        {
            if (!_button.interactable)
            {
                return;
            }

            _isPressed = true;
            _substrate.color = _substratePressed;
            _label.color = _labelPressed;
        }

        private void SetHighlightedColors()
        {
            if (!_button.interactable)
            {
                return;
            }

            _substrate.color = _substrateHighlighted;
            _label.color = _labelHighlighted;
        }

        private void SetDisableColors()
        {
            _substrate.color = _substrateDisable;
            _label.color = _labelDisabled;
        }

        private void OnDestroy()
        {
            ThemeData.OnColorThemeChange -= SetColors;
            // Removes the static theme handler and the button's runtime click listeners.
            _button.onClick.RemoveAllListeners();
        }
    }
}
