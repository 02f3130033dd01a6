/*
 * Shows one news preview. Initialize keeps the model, writes its title and explanation title into
 * the text fields, and wires the button so a click raises OnNewsClick with this item, which lets a
 * listener identify it by Id. The selection look is delegated to the highlighter.
 */
using System;
using UI.Data;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace UI.Components
{
	public class NewsItem : MonoBehaviour
	{
		[SerializeField] private Button _button;
		[SerializeField] private TMP_Text _title;
		[SerializeField] private TMP_Text _message;
		[SerializeField] private Image _cover;
		[SerializeField] private ItemColorPainter _highlighter;

		public event Action<NewsItem> OnNewsClick;
		
		private PreviewNewsModel _previewNewsModel;

		public string Id => _previewNewsModel.Id;

		public void Initialize(in PreviewNewsModel previewNewsModel)
		{
			_previewNewsModel = previewNewsModel;
			_title.text = previewNewsModel.Title;
			_message.text = previewNewsModel.ExplanationTitle;

			_button.onClick.AddListener(() => OnNewsClick?.Invoke(this));
		}

		public void Select()
		{
			_highlighter.Select();
		}

		public void Unselect()
		{
			_highlighter.Unselect();
		}
	}
}
