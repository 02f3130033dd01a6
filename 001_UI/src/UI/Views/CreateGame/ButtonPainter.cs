/*
 * Repaints a button's background image and label from the current colour theme as the pointer
 * enters, leaves or presses it. Awake paints the default colours and subscribes to theme changes,
 * and OnDestroy removes that subscription. When the button is not interactable, the default paint
 * uses the disabled colours, and hover and press leave the colours unchanged.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.Views.CreateGame
{
    public class ButtonPainter : MonoBehaviour,
        IPointerEnterHandler,
        IPointerExitHandler,
        IPointerDownHandler
    {
        [SerializeField]
        private Button _button;
        [SerializeField]
        private Image _substrate;
        [SerializeField]
        private TMP_Text _lable;

        public void OnPointerEnter(PointerEventData eventData)
        {
            SetHighlightColors();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            SetDefaultColors();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // There is no pointer-up handler, so the click colour stays until the pointer exits.
            SetClickColors();
        }

        private void Awake()
        {
            Data.ThemeData.OnColorThemeChange += SetDefaultColors;
            SetDefaultColors();
        }

        private void OnDestroy()
        {
            // Without this, the static event would keep calling SetDefaultColors on a destroyed
            // component.
            Data.ThemeData.OnColorThemeChange -= SetDefaultColors;
        }

        [NaughtyAttributes.Button]
        private void SetupComponent()
        {
            // An Inspector button from NaughtyAttributes that fills the substrate from an Image on
            // the same GameObject.
            _substrate = gameObject.GetComponent<Image>();
        }

        private void SetDefaultColors()
        {
            if (_button.interactable)
            {
                // Normal state uses entry 3 of the Base group for the background and entry 4 of
                // the Text group for the label.
                _substrate.color = Data.ThemeData.GetElementColor(Data.ColorsGroup.Base, 3);
                _lable.color = Data.ThemeData.GetElementColor(Data.ColorsGroup.Text, 4);
            }

            else
            {
                _substrate.color = Data.ThemeData.GetElementColor(Data.ColorsGroup.Interactive, (int)Data.ElementColorsInteractive.Disabled);
                _lable.color = Data.ThemeData.GetElementColor(Data.ColorsGroup.Text, 7);
            }
        }

        private void SetHighlightColors()
        {
            if (!_button.interactable) return;
            _substrate.color = Data.ThemeData.GetElementColor(Data.ColorsGroup.Base, 4);
        }

        private void SetClickColors()
        {
            if (!_button.interactable) return;
            _substrate.color = Data.ThemeData.GetElementColor(Data.ColorsGroup.Interactive, (int)Data.ElementColorsInteractive.AccentDarkness);
        }
    }
}
