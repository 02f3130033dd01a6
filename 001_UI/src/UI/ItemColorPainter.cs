/*
 * Draws hover, drag and selection outlines for a list item. Pointer enter shows the highlight
 * colours, drag start shows the selected colours, and pointer exit or drag end hide them again.
 * While _isSelected is set, the highlight and default changes are skipped, so the selected look
 * stays. Only Select and Unselect change that flag.
 */
using UI.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI
{
	public class ItemColorPainter : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		[SerializeField]
		private Image _highlighter;
		
		[SerializeField] 
		private Image _narrowOutline;
		
		[SerializeField] 
		private Image _boldOutline;

		private bool _isSelected;

		public void Select()
		{
			_isSelected = true;
			SetSelectedColors();
		}

		public void Unselect()
		{
			_isSelected = false;
			SetDefaultState();
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			SetHighlightColors();
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			SetDefaultState();
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			SetSelectedColors();
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			SetDefaultState();
		}

		/// <summary>
		/// The empty handler is kept because Unity sends begin-drag and end-drag events only to
		/// objects that also implement IDragHandler.
		/// </summary>
		public void OnDrag(PointerEventData eventData) { }

		private void SetDefaultState()
		{
			if (_isSelected)
			{
				return;
			}

			SetStatusesGameObjects(false);
		}

		private void SetHighlightColors()
		{
			if (_isSelected)
			{
				return;
			}
			
			_narrowOutline.color = ThemeData.GetElementColor(ColorsGroup.Base, 4);
			_boldOutline.color = ThemeData.GetElementColor(ColorsGroup.Interactive, 9);
			
			SetStatusesGameObjects(true);
		}

		/// <summary>
		/// Does not check _isSelected, so dragging an unselected item shows the selected look until
		/// drag end hides it.
		/// </summary>
		private void SetSelectedColors()
		{
			_narrowOutline.color = ThemeData.GetElementColor(ColorsGroup.Additional, 0);
			_boldOutline.color = ThemeData.GetElementColor(ColorsGroup.Additional, 0);
			
			SetStatusesGameObjects(true);
		}

		private void SetStatusesGameObjects(bool status)
		{
			_highlighter.gameObject.SetActive(status);
			_narrowOutline.gameObject.SetActive(status);
			_boldOutline.gameObject.SetActive(status);
		}
	}
}
