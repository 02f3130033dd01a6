/*
 * Theme-colored UI button. Initialize forwards the Unity Button's clicks as OnButtonClick and
 * loads eight colors from ThemeData, loading them again on every theme change. Pointer enter,
 * exit, down and up swap the substrate and icon between the default, highlighted and pressed
 * colors, but only while the button is interactable; otherwise it keeps the disabled colors.
 * StartCooldown disables the button, fills the loader image over the given time with a DOTween
 * sequence, resets the fill and enables the button again. OnDestroy detaches the theme handler and
 * kills the sequence.
 */
using System;
using UI.Data;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.Game
{
    public class ControlButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] private Button _button;
        [SerializeField] private Image _substrate;
        [SerializeField] private Image _icon;
        [SerializeField] private Image _loader;

        /// <summary>
        /// Set on pointer down and cleared on pointer exit; pointer up returns to the highlighted
        /// colors only when the press began here and the pointer has not left since.
        /// </summary>
        private bool _isPressed;
        private Sequence _sequence;

        public event Action OnButtonClick;

        private Color _defaultSubstrate;
        private Color _defaultIcon;
        private Color _highlightedSubstrate;
        private Color _highlightedIcon;
        private Color _pressedSubstrate;
        private Color _pressedIcon;
        private Color _disabledSubstrate;
        private Color _disabledIcon;

        public void Initialize()
        {
            // Each call adds another click listener and another theme subscription, so Initialize
            // is meant to run once per button.
            _button.onClick.AddListener(() => OnButtonClick?.Invoke());
            ThemeData.OnColorThemeChange += SetColors;
            SetColors();
        }

        /// <summary>
        /// The colors are reapplied through SetColors, which chooses default or disabled colors
        /// from the new interactable state.
        /// </summary>
        public void SetInteractableStatus(bool isInteractable)
        {
            _button.interactable = isInteractable;
            SetColors();
        }

        public void StartCooldown(float duration)
        {
            _loader.gameObject.SetActive(true);
            SetInteractableStatus(false);
            
            // Example: with duration 3, the loader fills from its current amount to 1 over 3
            // seconds, a zero-length tween sets it back to 0, and OnComplete makes the button
            // interactable again.
            _sequence = DOTween.Sequence();
            _sequence.Join(_loader.DOFillAmount(1, duration))
                .Append(_loader.DOFillAmount(0, 0f));
            _sequence.OnComplete((() => SetInteractableStatus(true)));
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
            // Pointer up on a disabled button changes no colors.
            if (!_button.interactable)
                return;
            
            if (_isPressed == true)
                SetHighlightedColors();
        }

        private void OnDestroy()
        {
            ThemeData.OnColorThemeChange -= SetColors;
            _sequence?.Kill();
        }

        /// <summary>
        /// _isPressed is cleared before the interactable check, so leaving a disabled button still
        /// cancels the press.
        /// </summary>
        private void SetDefaultColors()
        {
            _isPressed = false;

            if (!_button.interactable)
                return;

            _substrate.color = _defaultSubstrate;
            _icon.color = _defaultIcon;
        }

        private void SetHighlightedColors()
        {
            if (!_button.interactable)
                return;

            _substrate.color = _highlightedSubstrate;
            _icon.color = _highlightedIcon;
        }

        private void SetPressedColors()
        {
            _isPressed = true;

            if (!_button.interactable)
                return;

            _substrate.color = _pressedSubstrate;
            _icon.color = _pressedIcon;
        }

        private void SetDisabledColors()
        {
            _substrate.color = _disabledSubstrate;
            _icon.color = _disabledIcon;
        }

        /// <summary>
        /// All eight colors are cached first, and then default or disabled colors are painted
        /// depending on interactable; highlighted and pressed colors are applied only by pointer
        /// events.
        /// </summary>
        private void SetColors()
        {
            _defaultSubstrate = ThemeData.GetElementColor(ColorsGroup.Additional, (short)ElementColorsAdditional.SoftAccent);
            _defaultIcon = ThemeData.GetElementColor(ColorsGroup.Interactive, (short)ElementColorsInteractive.Default);
            _highlightedSubstrate = ThemeData.GetElementColor(ColorsGroup.Interactive, (short)ElementColorsInteractive.AccentLightness);
            _highlightedIcon = ThemeData.GetElementColor(ColorsGroup.Text, (short)ElementColorsText.Primary);
            _pressedSubstrate = ThemeData.GetElementColor(ColorsGroup.Interactive, (short)ElementColorsInteractive.AccentDarkness);
            // The highlighted and pressed states share the same icon color; only their substrate
            // colors differ.
            _pressedIcon = ThemeData.GetElementColor(ColorsGroup.Text, (short)ElementColorsText.Primary);
            _disabledSubstrate = ThemeData.GetElementColor(ColorsGroup.Interactive, (short)ElementColorsInteractive.Disabled);
            _disabledIcon = ThemeData.GetElementColor(ColorsGroup.Text, (short)ElementColorsText.Secondary);

            if (_button.interactable)
            {
                SetDefaultColors();
                return;
            }

            SetDisabledColors();
        }
    }
}
