/*
 * Themed button that recolours a background image and a text label through default, hovered,
 * pressed and disabled states. Start forwards the Unity Button's clicks to OnButtonClick and
 * subscribes SetColors to ThemeData.OnColorThemeChange. Each theme change reloads the eight cached
 * colours and reapplies the default or disabled pair, chosen by the interactable flag. Pointer
 * handlers swap among the cached colours only while the button is interactable.
 * SetInteractableStatus sets the flag and paints the matching pair, and OnDestroy drops the theme
 * subscription.
 */
using JetBrains.Annotations;
using System;
using UI.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.Components
{
    public class AccentButton : MonoBehaviour, IButton, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] private Button _button;
        [SerializeField] private Image _substrate;
        [SerializeField] private TMPro.TMP_Text _label;

        /// <summary>
        /// Background colours cached by SetColors. Until Start runs they hold the default Color,
        /// but SetColors repaints after loading, so colours applied earlier are overwritten.
        /// </summary>
        private Color _substrateDefault;
        private Color _substrateHighlighted;
        private Color _substratePressed;
        private Color _substrateDisable;

        /// <summary>
        /// Default, highlighted and pressed label colours come from the same theme entry, so only
        /// the disabled state changes the text colour.
        /// </summary>
        private Color _labelDefault;
        private Color _labelHighlighted;
        private Color _labelPressed;
        private Color _labelDisabled;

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
            // While disabled, pointer events do nothing, so the disabled colours set by
            // SetInteractableStatus stay in place.
            if (!_button.interactable) return;
            SetHighlightedColors();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (!_button.interactable) return;
            SetDefaultColors();
        }
        public void OnPointerDown(PointerEventData eventData)
        {
            if (!_button.interactable) return;
            SetPressedColors();
        }
        /// <summary>
        /// A release returns to the hovered colours, not the default ones.
        /// </summary>
        public void OnPointerUp(PointerEventData eventData)
        {
            if (!_button.interactable) return;
            SetHighlightedColors();
        }
        
        private void SetDefaultColors()
        {
            _substrate.color = _substrateDefault;
            _label.color = _labelDefault;
        }

        private void SetHighlightedColors()
        {
            _substrate.color = _substrateHighlighted;
            _label.color = _labelHighlighted;
        }

        private void SetPressedColors()
        {
            _substrate.color = _substratePressed;
            _label.color = _labelPressed;
        }

        private void SetDisableColors()
        {
            _substrate.color = _substrateDisable;
            _label.color = _labelDisabled;
        }

        [UsedImplicitly]
        private void Start()
        {
            // The lambda reads the event when the click happens, so handlers added to
            // OnButtonClick after Start still receive clicks.
            _button.onClick.AddListener(() => OnButtonClick?.Invoke());

            // Subscribes before the first SetColors so later theme switches recolour this
            // instance; OnDestroy removes the handler from the static event.
            ThemeData.OnColorThemeChange += SetColors;
            SetColors();
        }

        [UsedImplicitly]
        private void OnDestroy() => ThemeData.OnColorThemeChange -= SetColors;

        private void SetColors()
        {
            _substrateDefault = ThemeData.GetElementColor(ColorsGroup.Base, (int) BaseState.White);
            _substrateHighlighted = ThemeData.GetElementColor(ColorsGroup.Base, (int) BaseState.WhiteConst);

            _substratePressed = ThemeData.GetElementColor(ColorsGroup.Interactive, (int) ButtonState.Click);
            _substrateDisable = ThemeData.GetElementColor(ColorsGroup.Interactive, (int) ButtonState.Inactive);

            _labelDefault = ThemeData.GetElementColor(ColorsGroup.Text, (int) TextState.White);
            _labelHighlighted = ThemeData.GetElementColor(ColorsGroup.Text, (int) TextState.White);
            _labelPressed = ThemeData.GetElementColor(ColorsGroup.Text, (int) TextState.White);
            _labelDisabled = ThemeData.GetElementColor(ColorsGroup.Text, (int) TextState.Inactive);

            // Repaints right after reloading so a theme change shows at once; a hover or press
            // colour showing at that moment is replaced by the default or disabled pair.
            if (_button.interactable)
            {
                SetDefaultColors();
                return;
            }

            SetDisableColors();
        }
    }
}
