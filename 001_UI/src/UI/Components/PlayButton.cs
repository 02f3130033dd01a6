/*
 * Displays a play/pause toggle button. SetState stores the mode and repaints the substrate,
 * outline, highlight outline, icon and label with one of two theme color pairs, a fixed label
 * string and the matching sprite from SpriteData. Pointer events only show or hide the highlight
 * outline, and only while the button is interactable. Start wires the click to OnButtonClick and
 * loads the palette, and SetColors reapplies the current mode, so a state set before Start or
 * before a theme change is repainted correctly.
 */
using System;
using UI.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

namespace UI.Components
{
	public class PlayButton : MonoBehaviour, IButton, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
	{
		[SerializeField] private Button _button;
		[SerializeField] private Image _substrate;
		[SerializeField] private Image _outline;
		[SerializeField] private Image _highlightOutline;
		[SerializeField] private Image _icon;
		[SerializeField] private TMP_Text _label;
		
		/// <summary>
		/// False until SetState is called, so the button starts with the pause look.
		/// </summary>
		private bool _isPlay;
		/// <summary>
		/// Each pair holds a tinted and a full theme color; until Start runs SetColors they hold
		/// transparent black.
		/// </summary>
		private Color _activate15;
		private Color _activate100;
		private Color _deactivate15;
		private Color _deactivate100;

		public event Action OnButtonClick;
		
		public void SetState(bool isPlay)
		{
			_isPlay = isPlay;
			if (isPlay)
			{
				SetPlayColors();
			}
			else
			{
				SetPauseColors();
			}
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
			// Releasing the pointer returns to the hover look, and exit hides the outline.
			SetHighlightedColors();
		}

		private void SetDefaultColors()
		{
			if (!_button.interactable)
			{
				return;
			}
			
			_highlightOutline.gameObject.SetActive(false);
		}
		
		private void SetHighlightedColors()
		{
			if (!_button.interactable)
			{
				return;
			}
			
			_highlightOutline.gameObject.SetActive(true);
		}
		
		private void SetPressedColors()
		{
			if (!_button.interactable)
			{
				return;
			}
			
			_highlightOutline.gameObject.SetActive(true);
		}

		private void SetPlayColors()
		{
			if (_substrate != null)
			{
				_substrate.color = _activate15;
			}

			if (_outline != null)
			{
				_outline.color = _activate100;
			}

			if (_highlightOutline != null)
			{
				_highlightOutline.color = _activate15;
			}

			if (_icon != null)
			{
				_icon.color = _activate100;
			}

			if (_label != null)
			{
				_label.color = _activate100;
			}
			
			if (_label != null)
			{
				_label.text = "Игра";
			}

			if (_icon != null)
			{
				_icon.sprite = SpriteData.Play;
			}
			
		}

		private void SetPauseColors()
		{
			if (_substrate != null)
			{
				_substrate.color = _deactivate15;
			}

			if (_outline != null)
			{
				_outline.color = _deactivate100;
			}

			if (_highlightOutline != null)
			{
				_highlightOutline.color = _deactivate15;
			}
			
			if (_icon != null)
			{
				_icon.color = _deactivate100;
			}

			if (_label != null)
			{
				_label.color = _deactivate100;
			}
			
			if (_label != null)
			{
				_label.text = "Пауза";
			}

			if (_icon != null)
			{
				_icon.sprite = SpriteData.Pause;
			}
		}

		private void Start()
		{
			_button.onClick.AddListener(() => OnButtonClick?.Invoke());
            
			// Subscribes before the first SetColors call; OnDestroy removes the subscription so
			// the static event cannot reach a destroyed button.
			ThemeData.OnColorThemeChange += SetColors;
			SetColors();
		}
        
		private void OnDestroy()
		{
			_button.onClick.RemoveAllListeners();
			ThemeData.OnColorThemeChange -= SetColors;
		}

		private void SetColors()
		{
			_activate15 = ThemeData.GetElementColor(ColorsGroup.Interactive, 27);
			_activate100 = ThemeData.GetElementColor(ColorsGroup.Interactive, 26);
			_deactivate15 = ThemeData.GetElementColor(ColorsGroup.Interactive, 25);
			_deactivate100 = ThemeData.GetElementColor(ColorsGroup.Interactive, 24);
			
			if (_isPlay)
			{
				SetPlayColors();
			}
			else
			{
				SetPauseColors();
			}
		}
	}
}
