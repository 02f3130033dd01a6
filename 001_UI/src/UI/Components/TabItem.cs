/*
 * Paints a tab's substrate and label from the theme palette according to selection and pointer
 * state. Initialize wires the button click to OnClick and subscribes to the static theme-change
 * event, whose handler reloads the palette and repaints for the current state. While the tab is
 * selected, the hover, press and exit painters return early, so the selected substrate and text
 * color stay until Deselect.
 */
using System;
using UI.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

namespace UI.Components
{
	public class TabItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
	{
		[SerializeField] private Button _button;
		[SerializeField] private Image _substrate;
		/// <summary>
		/// Both graphics are required, because the painters use them without null checks.
		/// </summary>
		[SerializeField] private TMP_Text _label;
		
		private bool _isSelected;
		private Color _default;
		private Color _highlighted;
		private Color _selected;
		private Color _pressed;
		private Color _selectedText;
		private Color _whiteText;

		public event Action OnClick;

		public void Initialize()
		{
			_button.onClick.AddListener(() => OnClick?.Invoke());
            
			ThemeData.OnColorThemeChange += SetColors;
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
			// The flag is cleared first because SetDefaultColors returns early while selected.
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
		
		public void OnPointerDown(PointerEventData eventData)
		{
			SetPressedColors();
		}

		/// <summary>
		/// Selected tabs take colors from the Additional group; every other state keeps the white
		/// text and only changes the substrate.
		/// </summary>
		private void SetColors()
		{
			_default = ThemeData.GetElementColor(ColorsGroup.Interactive, (int)ButtonState.BaseEmpty);
			_highlighted = ThemeData.GetElementColor(ColorsGroup.Interactive, 2);
			_pressed = ThemeData.GetElementColor(ColorsGroup.Interactive, 5);
			_selected = ThemeData.GetElementColor(ColorsGroup.Additional, 7);
			_whiteText = ThemeData.GetElementColor(ColorsGroup.Text, (int)TextState.White);
			_selectedText = ThemeData.GetElementColor(ColorsGroup.Text, 4);

			if (_isSelected)
			{
				SetSelectedColors();
			}
			else
			{
				SetDefaultColors();
			}
		}
		
		private void SetDefaultColors()
		{
			if (_isSelected)
			{
				return;
			}

			_substrate.color = _default;
			_label.color = _whiteText;
		}
		
		private void SetHighlightedColors()
		{
			if (_isSelected)
			{
				return;
			}
			
			_substrate.color = _highlighted;
			_label.color = _whiteText;
		}
		
		private void SetPressedColors()
		{
			if (_isSelected)
			{
				return;
			}

			_substrate.color = _pressed;
			_label.color = _whiteText;
		}
		
		private void SetSelectedColors()
		{
			_substrate.color = _selected;
			_label.color = _selectedText;
		}
		
		
		private void OnDestroy()
		{
			_button.onClick.RemoveAllListeners();
			// Removing the static-event subscription stops theme changes from reaching a destroyed
			// tab.
			ThemeData.OnColorThemeChange -= SetColors;
		}
	}
}
