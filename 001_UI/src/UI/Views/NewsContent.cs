/*
 * Detail panel for one news entry. ShowNewsContent fills the cover, title, explanation title and
 * message from a model, and ClearNewsContent hides the cover and empties all three texts.
 * Initialize only clears, so the panel starts blank until content is shown.
 */
using UI.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Views
{
    public class NewsContent : MonoBehaviour
    {
        [SerializeField] private Image _cover;
        [SerializeField] private TMP_Text _title;
        [SerializeField] private TMP_Text _explanationTitle;
        [SerializeField] private TMP_Text _message;

        public void Initialize()
        {
            ClearNewsContent();
        }

        public void ShowNewsContent(NewsContentModel newsContentModel)
        {
            SetCover(newsContentModel);
            _title.text = newsContentModel.Title;
            _explanationTitle.text = newsContentModel.ExplanationTitle;
            _message.text = newsContentModel.Message;
        }

        public void ClearNewsContent()
        {
            _cover.gameObject.SetActive(false);
            _title.text = string.Empty;
            _explanationTitle.text = string.Empty;
            _message.text = string.Empty;
        }

        private void SetCover(NewsContentModel newsContentModel)
        {
            // A missing cover hides the image, so the previous entry's sprite is not left visible.
            if (newsContentModel.Cover != null)
            {
                _cover.sprite = newsContentModel.Cover;
                _cover.gameObject.SetActive(true);
            }
            else
            {
                _cover.gameObject.SetActive(false);
            }
        }
    }
}
