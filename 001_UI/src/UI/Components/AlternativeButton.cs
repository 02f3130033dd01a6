/*
 * Outlined button with a background image, an outline image and a label. The outline and label
 * share one colour per state, while the background keeps a single theme colour in every
 * interactable state. Start forwards Button clicks to OnButtonClick and hooks SetColors to theme
 * changes; SetColors caches seven colours and repaints. The interactable check sits inside the
 * Set*Colors helpers, so the pointer handlers call them freely and only SetDisableColors paints
 * whatever the flag. OnDestroy clears the onClick listeners and the theme subscription.
 */
using JetBrains.Annotations;
using System;
using UI.Data;
using Classes;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.Components
{
    public class AlternativeButton : MonoBehaviour, IButton, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] private Button _button;
        [SerializeField] private Image _substrate;
        [SerializeField] private Image _outline;
        [SerializeField] private TMPro.TMP_Text _label;

        /// <summary>
        /// _default, _highlighted and _pressed each colour both the outline and the label;
        /// _defaultSubstrate is the background in all three states.
        /// </summary>
        private Color _defaultSubstrate;
        private Color _default;
        private Color _highlighted;
        private Color _pressed;
        private Color _disabledSubstrate;
        private Color _disabledOutline;
        private Color _disableLabel;

        public event Action OnButtonClick;

        public void SetLabel(string label)
        {
            _label.text = label;
        }

        public void SetInteractableStatus(bool isInteractable)
        {
            _button.interactable = isInteractable;

            if (_button.interactable)
            {
                SetDefaultColors();
                return;
            }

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
            SetHighlightedColors();
        }

        private void SetDefaultColors()
        {
            // Returning here makes pointer events no-ops while disabled, leaving the colours from
            // SetDisableColors untouched.
            if (!_button.interactable) return;
            
            _substrate.color = _defaultSubstrate;
            _outline.color = _default;
            _label.color = _default;
        }

        private void SetHighlightedColors()
        {
            if (!_button.interactable) return;
            
            _substrate.color = _defaultSubstrate;
            _outline.color = _highlighted;
            _label.color = _highlighted;
        }

        private void SetPressedColors()
        {
            if (!_button.interactable) return;
            
            _substrate.color = _defaultSubstrate;
            _outline.color = _pressed;
            _label.color = _pressed;
        }

        private void SetDisableColors()
        {
            // Has no interactable check, because this is the colour set used exactly when the flag
            // is false.
            _substrate.color = _disabledSubstrate;
            _outline.color = _disabledOutline;
            _label.color = _disableLabel;
        }

        [UsedImplicitly]
        private void Start()
        {
            _button.onClick.AddListener(() => OnButtonClick?.Invoke());

            ThemeData.OnColorThemeChange += SetColors;
            SetColors();
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            // RemoveAllListeners drops every listener on this Button's onClick, including any
            // added by other code, not only the forwarding lambda.
            _button.onClick.RemoveAllListeners();
            ThemeData.OnColorThemeChange -= SetColors;
        }


        private void SetColors()
        {
            // Default, hover and press all use this one background colour, so only the outline and
            // label show those states.
            _defaultSubstrate = ThemeData.GetElementColor(ColorsGroup.Interactive, (int)ButtonState.White);

            _default = ThemeData.GetElementColor(ColorsGroup.Interactive, (int)ButtonState.Default);
            _highlighted = ThemeData.GetElementColor(ColorsGroup.Interactive, (int)ButtonState.Highlighted);
            _pressed = ThemeData.GetElementColor(ColorsGroup.Interactive, (int)ButtonState.Click);
            _disabledSubstrate = ThemeData.GetElementColor(ColorsGroup.Interactive, (int)ButtonState.Disable);
            _disabledOutline = ThemeData.GetElementColor(ColorsGroup.Interactive, (int)ButtonState.Inactive);
            _disableLabel = ThemeData.GetElementColor(ColorsGroup.Text, (int) TextState.Inactive);

            // Repaints after loading so a theme switch takes effect at once.
            if (_button.interactable)
            {
                SetDefaultColors();
                return;
            }

            SetDisableColors();
        }
    }
}
