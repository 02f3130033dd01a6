/*
 * Renders a navigation button whose substrate, icon and label colors follow a theme palette and
 * the pointer. Initialize connects the Unity button click to OnButtonClick and subscribes
 * SetColors to the static theme-change event, which re-reads the palette and repaints for the
 * current state. A selected button keeps its selected colors: the hover, press and exit painters
 * all return early while _isSelected is true, and only Deselect hands control back to them.
 */
using System;
using UI.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

namespace UI.Components
{
	public class NavigationButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
	{
		/// <summary>
		/// Required: the code uses it without a null check, unlike the three optional graphics
		/// below.
		/// </summary>
		[SerializeField] private Button _button;
		[SerializeField] private Image _substrate;
		[SerializeField] private Image _icon;
		[SerializeField] private TMP_Text _label;
		
		/// <summary>
		/// Selection wins over pointer state; each non-selected painter checks this flag first.
		/// </summary>
		private bool _isSelected;
		private Color _substrateDefault;
		private Color _substrateHighlighted;
		private Color _substrateSelected;
		private Color _substratePressed;
		private Color _accent;
		private Color _inner;
		private Color _selected;

		public event Action OnButtonClick;

		/// <summary>
		/// Must be called before use; the static event keeps a reference to this component until
		/// OnDestroy unsubscribes it.
		/// </summary>
		public void Initialize()
		{
			_button.onClick.AddListener(() => OnButtonClick?.Invoke());
            
			SetColors();
			ThemeData.OnColorThemeChange += SetColors;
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
        
		public void ActivateInteractable()
		{
			_button.interactable = true;
		}
        
		public void DeactivateInteractable()
		{
			_button.interactable = false;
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
			// With no pointer-up handler, the pressed colors stay until the pointer exits or the
			// selection changes.
			SetPressedColors();
		}
		
		/// <summary>
		/// Reads the palette indices from ThemeData on every theme change, then repaints for the
		/// current selection so a theme switch keeps the selected look.
		/// </summary>
		private void SetColors()
		{
			_substrateDefault = ThemeData.GetElementColor(ColorsGroup.Interactive, (int)ButtonState.BaseEmpty);
			_substrateHighlighted = ThemeData.GetElementColor(ColorsGroup.Interactive, 2);
			_substratePressed = ThemeData.GetElementColor(ColorsGroup.Interactive, 5);
			_substrateSelected = ThemeData.GetElementColor(ColorsGroup.Interactive, 3);
			
			_inner = ThemeData.GetElementColor(ColorsGroup.Text, 7);
			_accent = ThemeData.GetElementColor(ColorsGroup.Base, 4);
			_selected = ThemeData.GetElementColor(ColorsGroup.Text, 0);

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
			
			if (_substrate != null)
			{
				_substrate.color = _substrateDefault;
			}

			if (_icon != null)
			{
				_icon.color = _inner;
			}

			if (_label != null)
			{
				_label.color = _inner;
			}
		}
		
		private void SetHighlightedColors()
		{
			if (_isSelected)
			{
				return;
			}
			
			// A non-interactable button ignores hover and press, but exit still restores the
			// default colors.
			if (!_button.interactable)
			{
				return;
			}
			
			if (_substrate != null)
			{
				_substrate.color = _substrateHighlighted;
			}
			
			if (_icon != null)
			{
				_icon.color = _inner;
			}

			if (_label != null)
			{
				_label.color = _inner;
			}
		}
		
		private void SetPressedColors()
		{
			if (_isSelected)
			{
				return;
			}
			
			if (!_button.interactable)
			{
				return;
			}
			
			if (_substrate != null)
			{
				_substrate.color = _substratePressed;
			}
			
			if (_icon != null)
			{
				_icon.color = _accent;
			}

			if (_label != null)
			{
				_label.color = _accent;
			}
		}
		
		/// <summary>
		/// No selection guard here: Select calls it after setting the flag, and SetColors calls it
		/// only when selected.
		/// </summary>
		private void SetSelectedColors()
		{
			if (_substrate != null)
			{
				_substrate.color = _substrateSelected;
			}
			
			if (_icon != null)
			{
				_icon.color = _selected;
			}

			if (_label != null)
			{
				_label.color = _selected;
			}
		}
		
		private void OnDestroy()
		{
			_button.onClick.RemoveAllListeners();
			// Removing the static-event subscription stops a later theme change from calling into
			// a destroyed button.
			ThemeData.OnColorThemeChange -= SetColors;
		}
	}
}
