/*
 * One tab of the news menu. Clicking it raises OnButtonClick with its news type, and its substrate
 * images, labels and icon are recolored for the default, hover, press and selected states. Colors
 * are read from ThemeData and read again on every theme change. While the tab is selected, pointer
 * events leave its selected colors in place. Initialize must run once before use, and OnDestroy
 * removes both the click listener and the theme subscription.
 */
using System;
using System.Collections.Generic;
using UI.Data;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.Views
{
    public class NewsMenuTab : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler,
        IPointerUpHandler
    {
        public event Action<NewsType> OnButtonClick;

        [SerializeField] private Button _button;

        [Space]
        [SerializeField] private List<Image> _substrates;
        [SerializeField] private List<TMP_Text> _labels;
        [SerializeField] private Image _icon;

        [Space]
        [SerializeField] private NewsType _newsType;
        public NewsType NewsType => _newsType;

        /// <summary>
        /// When true, the default, hover and press setters return early, so only Deselect brings
        /// the tab back to non-selected colors.
        /// </summary>
        private bool _isSelected;

        private Color _defaultSubstrate;
        private Color _highlightedSubstrate;
        private Color _pressedSubstrate;
        private Color _selectedSubstrate;

        private Color _defaultIcon;
        private Color _highlightedIcon;
        private Color _pressedIcon;
        private Color _selectedIcon;

        public void Initialize()
        {
            // The lambda reads _newsType when the click happens, so it reports whatever type the
            // tab holds at that moment.
            _button.onClick.AddListener(() => OnButtonClick?.Invoke(_newsType));
            // The static theme event keeps a reference to this tab, which is why OnDestroy
            // unsubscribes.
            ThemeData.OnColorThemeChange += SetColors;
            // Applies the current theme at once, because the color fields start as transparent
            // black.
            SetColors();
        }

        public void Select()
        {
            _isSelected = true;
            SetSelectedColors();
        }

        public void Deselect()
        {
            _isSelected = false;
            // The flag must be cleared first, because SetDefaultColors returns early while
            // _isSelected is true.
            SetDefaultColors();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            SetDefaultColors();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            SetHighlightedColors();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            SetPressedColors();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // After release, the tab shows default colors rather than highlighted ones, even if
            // the pointer is still over it, until the pointer enters again.
            SetDefaultColors();
        }

        private void SetDefaultColors()
        {
            if (_isSelected) return;

            foreach (Image substrate in _substrates)
            {
                substrate.color = _defaultSubstrate;
            }

            foreach (TMP_Text label in _labels)
            {
                // Labels use the icon colors, not the substrate colors.
                label.color = _defaultIcon;
            }

            _icon.color = _defaultIcon;
        }

        private void SetHighlightedColors()
        {
            if (_isSelected) return;

            foreach (Image substrate in _substrates)
            {
                substrate.color = _highlightedSubstrate;
            }

            foreach (TMP_Text label in _labels)
            {
                label.color = _highlightedIcon;
            }

            _icon.color = _highlightedIcon;
        }

        private void SetPressedColors()
        {
            if (_isSelected) return;

            foreach (Image substrate in _substrates)
            {
                substrate.color = _pressedSubstrate;
            }

            foreach (TMP_Text label in _labels)
            {
                label.color = _pressedIcon;
            }

            _icon.color = _pressedIcon;
        }

        private void SetSelectedColors()
        {
            foreach (Image substrate in _substrates)
            {
                substrate.color = _selectedSubstrate;
            }

            foreach (TMP_Text label in _labels)
            {
                label.color = _selectedIcon;
            }

            _icon.color = _selectedIcon;
        }

        private void SetColors()
        {
            _defaultSubstrate = ThemeData.GetElementColor(ColorsGroup.Interactive, (int)ButtonState.BaseEmpty);
            // Highlighted and pressed use the same theme entry, so hover and press look alike.
            _highlightedSubstrate = ThemeData.GetElementColor(ColorsGroup.Interactive, 2);
            _pressedSubstrate = ThemeData.GetElementColor(ColorsGroup.Interactive, 2);
            _selectedSubstrate = ThemeData.GetElementColor(ColorsGroup.Interactive, 3);

            // Default, highlighted and pressed text colors share one entry; only the selected
            // state uses a different text color.
            _defaultIcon = ThemeData.GetElementColor(ColorsGroup.Text, 1);
            _highlightedIcon = ThemeData.GetElementColor(ColorsGroup.Text, 1);
            _pressedIcon = ThemeData.GetElementColor(ColorsGroup.Text, 1);
            _selectedIcon = ThemeData.GetElementColor(ColorsGroup.Text, 6);

            // Reapplies the state the tab is in, so a theme switch recolors it at once. A hover or
            // press look is replaced by the default colors.
            if (_isSelected)
            {
                SetSelectedColors();
            }
            else
            {
                SetDefaultColors();
            }
        }
        
        private void OnDestroy()
        {
            _button.onClick.RemoveAllListeners();
            ThemeData.OnColorThemeChange -= SetColors;
        }
    }
}
