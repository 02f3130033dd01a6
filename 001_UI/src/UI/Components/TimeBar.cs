/*
 * Draws a countdown as two sliders and a looping loader. Initialize sets both sliders' maximum to
 * the starting time, and each UpdateTime compares the time with that maximum. Below it the main
 * slider tracks the time; above it the main slider stays full and the excess goes to the
 * additional slider; above twice the start the loader sweeps endlessly. Values move through
 * one-second DOTween tweens, except on the first update after StartAnimation, which snaps.
 * StartAnimation and StopAnimation switch the fills between active and inactive theme colors.
 */
using DG.Tweening;
using UI.Data;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Components
{
	public class TimeBar : MonoBehaviour
	{
		[SerializeField] private Slider _mainTime;
		[SerializeField] private Image _mainTimeFill;
		[SerializeField, Space] private Slider _additionalTime;
		[SerializeField] private Image _additionalTimeFill;
		[SerializeField, Space] private Image _loader;
		[SerializeField] private Transform _startPosition;
		[SerializeField] private Transform _finishPosition;
		
		private bool _isInitialize;
		private bool _isFirstTick;
		private bool _isActive;
		private Tween _tween;
		private Tween _cycleTween;
		private Color _activeFill;
		private Color _additionalFill;
		private Color _inactiveFill;

		public void Initialize(float timeMs)
		{
			_mainTime.maxValue = timeMs;
			_mainTime.value = timeMs;
			
			_additionalTime.maxValue = timeMs;
			_additionalTime.value = timeMs;
			
			_loader.gameObject.SetActive(false);
			UpdateTime((int)timeMs);
			
			ThemeData.OnColorThemeChange += SetColors;
			SetColors();
			
			_isInitialize = true;
		}
		
		/// <summary>
		/// Ignored until Initialize finishes, because _isInitialize is set only as its last step.
		/// </summary>
		public void UpdateTime(int timeMs)
		{
			if (!_isInitialize)
			{
				return;
			}
			
			SetSliderTimeType(timeMs);
			SetSliderValue(timeMs);
			StartTween(timeMs);
		}
		
		public void StartAnimation()
		{
			_isActive = true;
			_isFirstTick = true;
			SetActiveStateColors();
		}

		public void StopAnimation()
		{
			_isActive = false;
			SetDisabledStateColors();
			
			if (_cycleTween != null)
			{
				_cycleTween.Kill();
				// Setting the field to null lets StartCycleAnimation create a new loop later.
				_cycleTween = null;
			}
		}
		
		private void StartTween(int timeMs)
		{
			var additionalTime = GetAdditionalTime(timeMs);

			if (_tween != null)
			{
				_tween.Kill();
			}
			
			if (_cycleTween != null && additionalTime < _mainTime.maxValue)
			{
				_cycleTween.Kill();
			}
			
			// With a maximum of 60000: 45000 gives -15000 and tweens the main slider, 90000 gives
			// 30000 and tweens the additional slider, and 130000 gives 70000 and starts the
			// loader. A result of exactly 0 or exactly the maximum starts no tween.
			if (additionalTime < 0)
			{
				_tween = _mainTime.DOValue(timeMs, 1);
			}
			else if (additionalTime > 0 && additionalTime < _mainTime.maxValue)
			{
				_tween = _additionalTime.DOValue(additionalTime, 1);
			}
			else if (additionalTime > _mainTime.maxValue)
			{
				StartCycleAnimation();
			}
		}
		
		private void StartCycleAnimation()
		{
			// Returns while a loop exists, so repeated updates above the limit don't restart the
			// sweep from the start position.
			if (_cycleTween != null)
			{
				return;
			}

			_loader.transform.localPosition = _startPosition.localPosition;
			
			_cycleTween = _loader.transform.DOLocalMoveX(_finishPosition.transform.localPosition.x, 1)
				.SetLoops(-1, LoopType.Restart)
				.SetEase(Ease.Linear);
		}
		
		private void SetSliderTimeType(int timeMs)
		{
			var additionalTime = GetAdditionalTime(timeMs);
			
			if (additionalTime > 0)
			{
				_mainTime.value = _mainTime.maxValue;
			}
			
			if (additionalTime > _additionalTime.maxValue)
			{
				_additionalTime.value = _additionalTime.maxValue;
			}
			
			_additionalTime.gameObject.SetActive(additionalTime > 0);
			_loader.gameObject.SetActive(additionalTime > _additionalTime.maxValue);
		}
		
		private void SetSliderValue(int timeMs)
		{
			// Only the first update after StartAnimation writes slider values directly, so the bar
			// jumps to the current time, and the tween that follows starts at its target.
			if (!_isFirstTick)
			{
				return;
			}
			
			_isFirstTick = false;
			
			var additionalTime = GetAdditionalTime(timeMs);
			
			if (additionalTime < 0)
			{
				_mainTime.value = timeMs;
			}
			
			if (additionalTime > 0 && additionalTime < _additionalTime.maxValue)
			{
				_additionalTime.value = additionalTime;
			}
		}
		
		private int GetAdditionalTime(int timeMs)
		{
			return (int)(timeMs - _mainTime.maxValue);
		}
		
		private void SetActiveStateColors()
		{
			_mainTimeFill.color = _activeFill;
			_additionalTimeFill.color = _additionalFill;
		}
		
		private void SetDisabledStateColors()
		{
			_mainTimeFill.color = _inactiveFill;
			_additionalTimeFill.color = _inactiveFill;
		}

		private void SetColors()
		{
			_activeFill = ThemeData.GetElementColor(ColorsGroup.Text, 6);
			_additionalFill = ThemeData.GetElementColor(ColorsGroup.Additional, 12);
			_inactiveFill = ThemeData.GetElementColor(ColorsGroup.Interactive, 0);

			if (_isActive)
			{
				SetActiveStateColors();
			}
			else
			{
				SetDisabledStateColors();	
			}
		}
		
		private void OnEnable()
		{
			// Reloads the palette and repaints on every enable, including before Initialize has
			// subscribed to theme changes.
			SetColors();
		}

		private void OnDestroy()
		{
			ThemeData.OnColorThemeChange -= SetColors;
			
			if (_tween != null)
			{
				_tween.Kill();
			}

			if (_cycleTween != null)
			{
				_cycleTween.Kill();
			}
		}
	}
}
