/*
 * Wraps a TMP input field, showing focus, error and disabled states through outline visibility and
 * background colour, and republishes edits through OnValueChange. The owner must call Initialize:
 * it hooks SetColors to theme changes, caches the colours and registers the onValueChanged,
 * onSelect and onDeselect listeners. Focus shows the bold outline in the selected colour and
 * losing focus hides both outlines. ShowErrorState shows both outlines in error colours, and
 * disabling shows only the narrow one. OnDestroy clears those three input events and the theme
 * subscription.
 */
using Classes;
using JetBrains.Annotations;
using System;
using UI.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Components
{
    public class BasicInputField : MonoBehaviour
    {
        [SerializeField] private TMP_InputField _inputField;
        [SerializeField] private Image _substrate;
        [SerializeField] private Image _boldOutline;
        [SerializeField] private Image _narrowOutline;

        private Color _defaultSubstrate;
        private Color _disabledSubstrate;

        private Color _selectedOutline;
        private Color _boldErrorOutline;
        private Color _narrowErrorOutline;
        private Color _disabledOutline;

        /// <summary>
        /// Raised with the current text on every edit and again on select and deselect, so a
        /// subscriber can receive the same value more than once.
        /// </summary>
        public event Action<string> OnValueChange;
        
        public string Text => _inputField.text;

        public void Initialize()
        {
            ThemeData.OnColorThemeChange += SetColors;
            SetColors();
            AddListeners();
        }

        public void SetText(string text)
        {
            _inputField.text = text;
        }

        public void SetInteractableStatus(bool isInteractable)
        {
            _inputField.interactable = isInteractable;

            if (isInteractable)
            {
                SetDefaultColors();
                return;
            }

            SetDisabledColors();
        }

        /// <summary>
        /// The error outlines last until the next select, deselect or interactable change, since
        /// each of these repaints the outlines. There is no interactable check, so a disabled field
        /// also switches to the error outlines.
        /// </summary>
        public void ShowErrorState()
        {
            SetErrorColors();
        }

        private void SetDefaultColors()
        {
            // While disabled, the narrow outline and the disabled background must stay, so the
            // default repaint is skipped.
            if (!_inputField.interactable)
                return;

            _narrowOutline.gameObject.SetActive(false);
            _boldOutline.gameObject.SetActive(false);

            // Only the background is reset here. The highlighted and error states change only the
            // outlines, so the default background stays visible through them.
            _substrate.color = _defaultSubstrate;
        }

        private void SetHighlightedColors()
        {
            if (!_inputField.interactable) return;

            _narrowOutline.gameObject.SetActive(false);
            _boldOutline.gameObject.SetActive(true);
            _boldOutline.color = _selectedOutline;
        }

        private void SetErrorColors()
        {
            _narrowOutline.gameObject.SetActive(true);
            _boldOutline.gameObject.SetActive(true);
            _narrowOutline.color = _narrowErrorOutline;
            _boldOutline.color = _boldErrorOutline;
        }

        private void SetDisabledColors()
        {
            _narrowOutline.gameObject.SetActive(true);
            _boldOutline.gameObject.SetActive(false);
            _narrowOutline.color = _disabledOutline;
            _substrate.color = _disabledSubstrate;
        }

        /// <summary>
        /// Deselect handler: forwards the text passed by onDeselect before hiding the outlines.
        /// </summary>
        private void SetDefaultState(string value)
        {

            OnValueChange?.Invoke(value);
            SetDefaultColors();
        }

        private void SetFocusState(string value)
        {
            OnValueChange?.Invoke(value);
            SetHighlightedColors();
        }


        /// <summary>
        /// Background colours come from the Interactive group; the error state uses a separate
        /// colour for the narrow and the bold outline.
        /// </summary>
        private void SetColors()
        {
            _defaultSubstrate = ThemeData.GetElementColor(ColorsGroup.Interactive, (int)ButtonState.BaseEmpty);
            _disabledSubstrate = ThemeData.GetElementColor(ColorsGroup.Interactive, (int)ButtonState.Disable);

            _selectedOutline = ThemeData.GetElementColor(ColorsGroup.Interactive, (int)ButtonState.Selected);
            _narrowErrorOutline = ThemeData.GetElementColor(ColorsGroup.Interactive, (int)ButtonState.Error);
            _boldErrorOutline = ThemeData.GetElementColor(ColorsGroup.Interactive, (int)ButtonState.ErrorBold);
            _disabledOutline = ThemeData.GetElementColor(ColorsGroup.Interactive, (int)ButtonState.Inactive);

            if (_inputField.interactable)
            {
                SetDefaultColors();
                return;
            }

            SetDisabledColors();
        }

        private void AddListeners()
        {
            _inputField.onValueChanged.AddListener((string value) => OnValueChange?.Invoke(value));
            _inputField.onSelect.AddListener(SetFocusState);
            _inputField.onDeselect.AddListener(SetDefaultState);
        }

        private void RemoveListeners()
        {
            _inputField.onValueChanged.RemoveAllListeners();
            _inputField.onSelect.RemoveAllListeners();
            _inputField.onDeselect.RemoveAllListeners();
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            RemoveListeners();
            ThemeData.OnColorThemeChange -= SetColors;
        }

    }
}
