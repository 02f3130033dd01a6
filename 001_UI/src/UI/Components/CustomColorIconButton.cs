/*
 * Icon button that, on hover, shows a background image and tints the icon with a colour set in the
 * inspector. On exit it hides the background and restores the icon's theme colour. The owner must
 * call Initialize: it logs an error for each missing reference, forwards clicks to OnButtonClick,
 * subscribes SetColors to theme changes and paints the default state. OnDestroy removes the click
 * listeners and the theme handler.
 */
using System;
using UI.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.Components
{
    public class CustomColorIconButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] private Button _button;
        [SerializeField] private Image _substrate;
        [SerializeField] private Image _icon;

        /// <summary>
        /// The hover colour comes from the inspector and does not follow the theme; only the rest
        /// colour is reloaded on a theme change.
        /// </summary>
        [SerializeField] private Color _highlightedIcon;

        private Color _defaultIcon;
        
        public event Action OnButtonClick;

        public void Initialize()
        {
            if (_button == null)
            {
                Classes.ValravioLogger.Log(Classes.LogLevel.Error, $"Class: '{nameof(CustomColorIconButton)}', Method: 'Initialize', Message: '_button == null'");
            }
            
            if (_substrate == null)
            {
                Classes.ValravioLogger.Log(Classes.LogLevel.Error, $"Class: '{nameof(CustomColorIconButton)}', Method: 'Initialize', Message: '_substrate == null'");
            }
            
            if (_icon == null)
            {
                Classes.ValravioLogger.Log(Classes.LogLevel.Error, $"Class: '{nameof(CustomColorIconButton)}', Method: 'Initialize', Message: '_icon == null'");
            }
            
            _button.onClick.AddListener(() => OnButtonClick?.Invoke());
            
            ThemeData.OnColorThemeChange += SetColors;
            SetColors();
            SetDefaultColors();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            SetHighlightedColors();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            SetDefaultColors();
        }
        
        private void SetDefaultColors()
        {
            _icon.color = _defaultIcon;
            // The background is shown or hidden by activating its GameObject rather than by
            // changing its colour.
            _substrate.gameObject.SetActive(false);
        }
        
        private void SetHighlightedColors()
        {
            _icon.color = _highlightedIcon;
            _substrate.gameObject.SetActive(true);
        }

        /// <summary>
        /// Only updates the cached rest colour without repainting; the icon takes the new colour at
        /// the next SetDefaultColors call, such as the next pointer exit.
        /// </summary>
        private void SetColors()
        {
            _defaultIcon = ThemeData.GetElementColor(ColorsGroup.Base, (int)BaseState.Dark);
        }
        
        private void OnDestroy()
        {
            _button.onClick.RemoveAllListeners();
            ThemeData.OnColorThemeChange -= SetColors;
        }
    }
}
