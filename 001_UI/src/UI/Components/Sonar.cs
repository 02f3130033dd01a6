/*
 * Runs two endless DOTween loops for a sonar-style indicator and shows a game-mode time caption.
 * Start builds a loop that fades the outline out while scaling it to 0.9 over two seconds, then
 * starts a second loop that pulses each image in _objects in turn. OnDestroy kills both tweens.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Components
{
	public class Sonar : MonoBehaviour
	{
		[SerializeField] private TMP_Text _gameModeTime;
		[SerializeField] private Image _animationOutline;
		[SerializeField] private List<Image> _objects;
		
		private float _duration = 2f;
		private float _maxScale = 0.9f;
		private Tween _outlineTween;
		private Tween _objectsTween;

		public void SetGameModeTime(int mainTime, int additionalTime)
		{
			// Uses integer division by 60, so 300 and 5 give "5+5", and 90 gives a main part of 1.
			mainTime /= 60;
			_gameModeTime.text = $"{mainTime}+{additionalTime}";
		}

		private void Start()
		{
			var sequence = DOTween.Sequence();
			_outlineTween = sequence.Append(_animationOutline.DOFade(0, _duration))
				.Join(_animationOutline.transform.DOScale(_maxScale, _duration))
				.SetLoops(-1);
			
			ObjectsAnimation();
		}
		
		private void ObjectsAnimation()
		{
			foreach (var drawingObject in _objects)
			{
				// Every object starts as fully transparent white, so only the one the sequence is
				// currently on becomes visible.
				drawingObject.color = new(1, 1, 1, 0);
			}
			
			var sequance = DOTween.Sequence();
			foreach (var drawingObject in _objects)
			{
				// Each object takes 0.6 + 0.6 + 0.8 = 2 seconds, so with three objects one pass
				// lasts 6 seconds before the loop restarts.
				sequance.Append(drawingObject.DOFade(0.5f, _duration * 0.3f));
				sequance.Append(drawingObject.DOFade(1, _duration * 0.3f));
				sequance.Append(drawingObject.DOFade(0, _duration * 0.4f));
			}

			sequance.SetLoops(-1);
			_objectsTween = sequance;
		}
		
		private void OnDestroy()
		{
			if (_outlineTween != null)
			{
				_outlineTween.Kill();
			}

			if (_objectsTween != null)
			{
				_objectsTween.Kill();
			}
		}
	}
}
