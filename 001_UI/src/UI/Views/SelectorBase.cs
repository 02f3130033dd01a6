/*
 * Base for text selectors. A subclass sets _numberElements and _indexSelectedItem, then calls
 * Initialize, and overrides PreviousItem and NextItem, which the two buttons call. SetNewValue
 * slides the value text, stores the index and updates the buttons, and the subclass sets the text
 * itself.
 */
using DG.Tweening;
using UnityEngine;

namespace UI.Views
{
	public class SelectorBase : MonoBehaviour
	{
		[SerializeField] protected TMPro.TMP_Text _value;
		
		protected int _numberElements;
		protected int _indexSelectedItem;
		
		[SerializeField] private AdditionalButton _previous;
		[SerializeField] private AdditionalButton _next;

		private Tween _tween;

		protected void Initialize()
		{
			Subscribe();
			SetButtonsInteractableStatus();
			_previous.Initialize();
			_next.Initialize();
		}

		protected virtual void PreviousItem(){}
		protected virtual void NextItem(){}

		protected void SetButtonsInteractableStatus()
		{
			// Example: with two elements, index 0 disables previous and enables next, and index 1
			// does the reverse.
			if (_indexSelectedItem > 0)
			{
				_previous.EnableButton();
			}
			else
			{
				_previous.DisableButton();
			}

			if (_indexSelectedItem < _numberElements - 1)
			{
				_next.EnableButton();
			}
			else
			{
				_next.DisableButton();
			}
		}

		protected void SetNewValue(int newValue)
		{
			PlaySwitchingAnimation(newValue);
			_indexSelectedItem = newValue;
			SetButtonsInteractableStatus();
		}

		private void Subscribe()
		{
			_previous.OnButtonClick += PreviousItem;
			_next.OnButtonClick += NextItem;
		}

		private void Unsubscribe()
		{
			_previous.OnButtonClick -= PreviousItem;
			_next.OnButtonClick -= NextItem;
		}

		private void OnDestroy()
		{
			Unsubscribe();
			KillTween();
		}

		private void PlaySwitchingAnimation(int newIndex)
		{
			// Here moving forward starts the text 150 units to the right and slides it left, the
			// opposite direction to Selector.
			int additionalPositionX = -150;
			if (newIndex > _indexSelectedItem)
				additionalPositionX = 150;
			
			// An active tween is completed at once, so the text is back at rest before the new
			// offset is added.
			if (_tween != null && _tween.IsActive())
				_tween.Kill(true);
			Vector3 position = _value.transform.position;
			position = new Vector3(position.x + additionalPositionX, position.y, position.z);
			_value.transform.position = position;

			_tween = _value.transform.DOMoveX(position.x - additionalPositionX, 0.1f);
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
