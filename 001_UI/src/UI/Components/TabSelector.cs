/*
 * Slides this object horizontally to a target's local x over 0.1 seconds with a sine ease. Any
 * running move is killed first, so two tweens never drive the same position; the target's local x
 * is used as-is, so it lines up only when both objects share a parent space.
 */
using DG.Tweening;
using UnityEngine;

namespace UI.Components
{
	public class TabSelector : MonoBehaviour
	{
		private Tween _tween;
		
		public void MoveTo(Transform movePoint)
		{
			DisableAnimation();
			
			_tween = gameObject.transform
				.DOLocalMoveX(movePoint.transform.localPosition.x, 0.1f)
				.SetEase(Ease.InOutSine);
		}
		
		private void DisableAnimation()
		{
			if (_tween != null)
			{
				_tween.Kill();
			}
		}

		private void OnDestroy()
		{
			DisableAnimation();
		}
	}
}
