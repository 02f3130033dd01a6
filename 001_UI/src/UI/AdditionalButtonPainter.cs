/*
 * Recolours a button's background and icon from theme colours as the button is enabled, disabled,
 * pressed and released. The interactable flag starts false, so press and release do nothing until
 * EnableButton runs. EnableButton and release both apply the default colours, while press switches
 * to the pressed colours.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UI.Data;

namespace UI
{
    public class AdditionalButtonPainter : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField]
        private Image _substrate;

        [SerializeField]
        private Image _icon;

        private bool _isInteractable;

        public void EnableButton()
        {
            _isInteractable = true;
            SetDefaultColors();
        }

        public void DisableButton()
        {
            _isInteractable = false;

            _substrate.color = ThemeData.GetElementColor(ColorsGroup.Interactive, 1);
            _icon.color = ThemeData.GetElementColor(ColorsGroup.Text, 7);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (!_isInteractable)
            {
                return;
            }

            // Pressing uses index 5 of the interactive group and index 4 of the base group.
            // Disabled uses interactive 1 and default uses interactive 2, and both keep text
            // colour 7 on the icon.
            _substrate.color = ThemeData.GetElementColor(ColorsGroup.Interactive, 5);
            _icon.color = ThemeData.GetElementColor(ColorsGroup.Base, 4);
        }

        /// <summary>
        /// Release restores the default colours; a disabled button keeps its disabled
        /// colours.
        /// </summary>
        public void OnPointerUp(PointerEventData eventData)
        {
            if (!_isInteractable)
            {
                return;
            }

            SetDefaultColors();
        }

        private void SetDefaultColors()
        {
            _substrate.color = ThemeData.GetElementColor(ColorsGroup.Interactive, 2);
            _icon.color = ThemeData.GetElementColor(ColorsGroup.Text, 7);
        }
    }
}
