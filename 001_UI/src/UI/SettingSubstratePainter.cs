/*
 * Tints a substrate image while it is dragged and puts back the theme's default colour afterwards.
 * Awake paints the default colour and subscribes to theme changes, and OnDestroy unsubscribes.
 * _isPressed stops a theme change during a drag from replacing the pressed colour.
 */
using UI.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI
{
	public class SettingSubstratePainter : MonoBehaviour, IBeginDragHandler , IDragHandler, IEndDragHandler
	{
		[SerializeField]
		private Image _substrate;

		private bool _isPressed;

		public void OnBeginDrag(PointerEventData eventData)
		{
			_isPressed = true;
			SetClickColors();
		}

		public void OnDrag(PointerEventData eventData) { }

		public void OnEndDrag(PointerEventData eventData)
		{
			_isPressed = false;
			SetDefaultColors();
		}

		private void Awake()
		{
			SetDefaultColors();
			ThemeData.OnColorThemeChange += SetDefaultColors;
		}

		private void OnDestroy()
		{
			ThemeData.OnColorThemeChange -= SetDefaultColors;
		}

		private void SetDefaultColors()
		{
			if (_isPressed)
			{
				return;
			}
			
			_substrate.color = ThemeData.GetElementColor(ColorsGroup.Additional, 3);
		}

		private void SetClickColors()
		{
			Color pressedColor = ThemeData.GetElementColor(ColorsGroup.Interactive, 2);

			// Skips the assignment when the colour already matches.
			if (_substrate.color != pressedColor)
			{
				_substrate.color = pressedColor;
			}
		}
	}
}
