/*
 * Panel of time-control buttons for starting a quick game. Initialize initializes each TimeButton
 * and subscribes to its click, which is raised again as OnFastGameClick with the main and
 * additional time. EnableButtons and DisableButtons change whether all the buttons can be clicked
 * at once.
 */
using System.Collections.Generic;
using UI.Data;
using UI.Views;
using UI.Views.CreateGame;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
	public class FastGame : MonoBehaviour
	{
		[SerializeField]
		private Button _cover;

		[SerializeField]
		private List<TimeButton> _timeButtons;

		public event System.Action<int, int> OnFastGameClick;

		public void Initialize()
		{
			foreach (TimeButton timeButton in _timeButtons)
			{
				timeButton.Initialize();
			}
			Subscribe();
		}

		public void EnableButtons()
		{
			foreach (TimeButton timeButton in _timeButtons)
			{
				timeButton.SetInteractableTrue();
			}
		}

		public void DisableButtons()
		{
			foreach (TimeButton timeButton in _timeButtons)
			{
				timeButton.SetInteractableFalse();
			}
		}
		
		private void Subscribe()
		{
			foreach (TimeButton timeButton in _timeButtons)
			{
				timeButton.OnButtonClick += StartFastGame;
			}
		}

		/// <summary>
		/// Mirrors Subscribe, so TimeButton instances stop calling into this panel once it is
		/// destroyed.
		/// </summary>
		private void OnDestroy()
		{
			foreach (TimeButton timeButton in _timeButtons)
			{
				timeButton.OnButtonClick -= StartFastGame;
			}
		}

		private void StartFastGame(int mainTime, int additionalTime)
		{
			OnFastGameClick?.Invoke(mainTime, additionalTime);
		}

		private void HideCover()
		{
			_cover.gameObject.SetActive(false);
		}
	}
}
