/*
 * Shows one child object from a list at a time, with previous and next buttons that slide the
 * newly chosen item into place and report its index through OnValueChanged. Initialize and
 * UpdateValue set the index directly and show the item with no animation and no event. Button
 * clicks animate first and then store the index.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Views
{
	public class Selector : SettingsContent
	{
		[SerializeField] private Image _substrate;
		[SerializeField] private TMPro.TMP_Text _name;
		[SerializeField] private List<GameObject> _content = new List<GameObject>();
		[Space]
		[SerializeField] private AdditionalButton _previous;
		[SerializeField] private AdditionalButton _next;
        
		private int _index;
		private Tween _tween;

		public Action<int> OnValueChanged;

		public void Initialize(int value)
		{
			_previous.Initialize();
			_next.Initialize();
			UpdateValue(value);
			Subscribe();
		}

		public void UpdateValue(int value)
		{
			// There is no range check, so value must be a valid index into _content.
			_index = value;
			SetButtonsInteractable();
			SetContentActiveStatus();
		}

		protected override void Subscribe()
		{
			_previous.OnButtonClick += OnPreviousClick;
			_next.OnButtonClick += OnNextClick;
		}

		protected override void Unsubscribe()
		{
			_previous.OnButtonClick -= OnPreviousClick;
			_next.OnButtonClick -= OnNextClick;
		}

		private void OnPreviousClick()
		{
			int newValue = _index - 1;
			SetNewValue(newValue);
		}

		private void OnNextClick()
		{
			int newValue = _index + 1;
			SetNewValue(newValue);
		}

		private void SetNewValue(int newValue)
		{
			PlaySwitchingAnimation(newValue);
			_index = newValue;
			SetButtonsInteractable();
			OnValueChanged?.Invoke(_index);
		}

		private void PlaySwitchingAnimation(int newIndex)
		{
			// Moving forward starts the new item 150 units to the left of its place and slides it
			// right; moving back mirrors that.
			int additionalPositionX = -150;
			if (newIndex < _index)
				additionalPositionX = 150;

			if (_tween != null)
				_tween.Kill(true);

			Vector3 position = _content[newIndex].transform.position;
			position = new Vector3(position.x + additionalPositionX, position.y, position.z);
			_content[newIndex].transform.position = position;
			_content[newIndex].gameObject.SetActive(true);
			_content[_index].gameObject.SetActive(false);

			// The previous tween was completed above, so only one tween runs at a time.
			_tween = _content[newIndex].transform.DOMoveX(position.x - additionalPositionX, 0.1f);
		}

		private void SetButtonsInteractable()
		{
			// Example with three items: index 0 disables previous, index 2 disables next, and
			// index 1 enables both.
			int contentCount = _content.Count;
			// With zero or one item there is nothing to switch to, so both buttons are off.
			if (contentCount == 0 || (contentCount == 1))
			{
				_previous.DisableButton();
				_next.DisableButton();
				return;
			}

			if (_index == 0)
			{
				_previous.DisableButton();
				_next.EnableButton();
				return;
			}

			if (_index == _content.Count - 1)
			{
				_previous.EnableButton();
				_next.DisableButton();
				return;
			}

			_previous.EnableButton();
			_next.EnableButton();
		}

		private void SetContentActiveStatus()
		{
			for (int i = 0; i < _content.Count; i++)
			{
				_content[i].SetActive(i == _index);
			}
		}

		private void OnDestroy()
		{
			// Stops the slide where it is instead of jumping it to its end.
			KillTween();
		}

		private void KillTween()
		{
			if (_tween != null)
			{
				_tween.Kill();
			}
		}
	}
}
