/*
 * Shows elapsed waiting time. StartTimer resets it to zero and starts a coroutine that adds one
 * second each second until StopTimer is called or the object is destroyed.
 */
using System.Collections;
using TMPro;
using UnityEngine;

namespace UI.Components
{
	public class WaitingTimer : MonoBehaviour
	{
		private const int TimeInHour = 1;
		
		[SerializeField] private TMP_Text _timer;
		private float _expiredTime;
		private bool _isRunning;
		private Coroutine _coroutine;

		public void StartTimer()
		{
			_expiredTime = 0;
			UpdateTimerDisplay();

			_isRunning = true;
			_coroutine = StartCoroutine(Timer());
		}
		
		public void StopTimer()
		{
			_isRunning = false;
			if (_coroutine != null)
			{
				StopCoroutine(_coroutine);
			}
		}
		
		private void UpdateTimerDisplay()
		{
			var time = System.TimeSpan.FromSeconds(_expiredTime);
			// The hh:mm:ss form is used only once more than an hour has passed; 3725 seconds shows
			// 01:02:05.
			_timer.text = time.TotalHours > TimeInHour ? string.Format("{0:hh':'mm':'ss}", time) : string.Format("{0:mm':'ss}", time);
		}

		private IEnumerator Timer()
		{
			while (_isRunning)
			{
				yield return new WaitForSeconds(1);
				_expiredTime++;
				UpdateTimerDisplay();
			}
		}
		
		private void OnDestroy()
		{
			StopTimer();
		}
	}
}
