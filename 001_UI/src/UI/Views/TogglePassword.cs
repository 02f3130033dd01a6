/*
 * Switches a TMP input field between masked and plain text each time its button is pressed, and
 * swaps the button icon to match. The field starts out masked.
 */
using TMPro;
using UI.Data;
using UnityEngine;
using UnityEngine.UI;
namespace UI.Views
{
    public class TogglePassword : MonoBehaviour
    {
        [SerializeField] private Button _button;
        [SerializeField] private Image _icon;
        [SerializeField] private TMP_InputField _inputField;
        private bool _isHide;

        private void Start()
        {
            _isHide = true;
            _button.onClick.AddListener(ChangeState);
            SetState();
        }

        private void OnDestroy()
        {
            _button.onClick.RemoveListener(ChangeState);
        }

        private void ChangeState()
        {
            _isHide = !_isHide;
            SetState();
        }

        /// <summary>
        /// While the text is hidden, the icon shows the ShowContent sprite. ForceLabelUpdate
        /// redraws the field so the change in masking appears at once.
        /// </summary>
        private void SetState()
        {
            if (_isHide)
            {
                _icon.sprite = SpriteData.ShowContent;
                _inputField.contentType = TMP_InputField.ContentType.Password;
                _inputField.ForceLabelUpdate();
            }
            else
            {
                _icon.sprite = SpriteData.HideContent;
                _inputField.contentType = TMP_InputField.ContentType.Standard;
                _inputField.ForceLabelUpdate();
            }
        }
    }
}
