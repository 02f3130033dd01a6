/*
 * Animated on/off switch. A click flips the state, recolors the background and handle, slides the
 * handle and raises OnSwitchClick, while SetValue applies a state from outside without the event.
 * Colors come from ThemeData and are reloaded on each theme change, and the outline shows only
 * while the pointer is over the switch. Initialize must run before use, since it hooks up the
 * button and the theme event that OnDestroy removes.
 */
using System;
using DG.Tweening;
using UI.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.Views
{
	public class Switch : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		[SerializeField] private Button _button;
		[SerializeField] private Image _substrate;
		[SerializeField] private Image _handle;
		[SerializeField] private Image _outline;
		
		[Header("Animation waypoints")]
		[SerializeField] private Transform _leftPosition;
		[SerializeField] private Transform _leftExtraPath;
		[SerializeField] private Transform _rightPosition;
		[SerializeField] private Transform _rightExtraPath;

		private Tween _tween;
		/// <summary>
		/// Current on/off state, read by both the animation and SetColors to choose right or left
		/// and active or inactive colors.
		/// </summary>
		private bool _isActive;
		private Color _substrateActive;
		private Color _handleActive;
		private Color _substrateInactive;
		private Color _handleInactive;
		
		public event Action<bool> OnSwitchClick;
		
		public void Initialize(bool isActive)
		{
			_button.onClick.AddListener(ChangeValue);
			SetValue(isActive);
			DeactivateOutline();
			ThemeData.OnColorThemeChange += SetColors;
			SetColors();
		}

		public void SetValue(bool value)
		{
			_isActive = value;
			PlayStateChangeAnimation();
			SetColors();
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			ActivateOutline();
		}
		
		public void OnPointerExit(PointerEventData eventData)
		{
			DeactivateOutline();
		}

		private void ChangeValue()
		{
			_isActive = !_isActive;
			if (_isActive)
			{
				SetActiveState();
			}		
			else
			{
				SetInactiveState();
			}
			PlayStateChangeAnimation();
			OnSwitchClick?.Invoke(_isActive);
		}

		private void SetActiveState()
		{
			_substrate.color = _substrateActive;
			_handle.color = _handleActive;
		}

		private void SetInactiveState()
		{
			_substrate.color = _substrateInactive;
			_handle.color = _handleInactive;
		}

		private void ActivateOutline()
		{
			_outline.gameObject.SetActive(true);
		}
		
		private void DeactivateOutline()
		{
			_outline.gameObject.SetActive(false);
		}
		
		private void PlayStateChangeAnimation()
		{
			// The running slide stops where it is, and the new sequence starts from the handle's
			// current position.
			KillTween();
			Sequence sequence = DOTween.Sequence();
			if (_isActive)
			{
				// Two steps: 0.2 s to the extra waypoint, then 0.07 s on to the resting point.
				sequence.Append(_handle.transform.DOMoveX(_rightExtraPath.transform.position.x, 0.2f));
				sequence.Append(_handle.transform.DOMoveX(_rightPosition.transform.position.x, 0.07f));
			}
			else
			{
				sequence.Append(_handle.transform.DOMoveX(_leftExtraPath.transform.position.x, 0.2f));
				sequence.Append(_handle.transform.DOMoveX(_leftPosition.transform.position.x, 0.07f));
			}

			_tween = sequence;
		}

		private void KillTween()
		{
			if (_tween != null)
			{
				_tween.Kill();
			}
		}

		private void SetColors()
		{
			// Reloads the cached colors, then repaints for the current state so a theme change
			// shows at once.
			_outline.color = ThemeData.GetElementColor(ColorsGroup.Interactive, 9);
			_substrateActive = ThemeData.GetElementColor(ColorsGroup.Interactive, 7);
			_handleActive = ThemeData.GetElementColor(ColorsGroup.Interactive, 19);
			_substrateInactive = ThemeData.GetElementColor(ColorsGroup.Interactive, 18);
			_handleInactive = ThemeData.GetElementColor(ColorsGroup.Interactive, 6);
			if (_isActive)
			{
				SetActiveState();
			}
			else
			{
				SetInactiveState();
			}
		}

		private void OnDestroy()
		{
			_button.onClick.RemoveAllListeners();
			// ThemeData's event is static, so the handler is removed here to keep it from running
			// on a destroyed switch.
			ThemeData.OnColorThemeChange -= SetColors;
			KillTween();
		}
	}
}
