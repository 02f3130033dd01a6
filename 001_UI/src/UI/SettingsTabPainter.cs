/*
 * Colours a settings tab's background and label from the theme according to selection and pointer
 * state. isSelected is the only state. A selected tab keeps the selected colours and ignores
 * enter, press and exit. An unselected tab highlights on enter, darkens on press and returns to
 * unselected colours on exit. Initialize subscribes to theme changes so ChangeColors repaints the
 * current state, and OnDestroy removes that subscription.
 */
using DG.Tweening;
using TMPro;
using UI.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI
{
    public class SettingsTabPainter : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
    {
        [SerializeField]
        private Image _image;

        [SerializeField]
        private TMP_Text _label;

        private bool isSelected;

        public void Initialize()
        {
            ThemeData.OnColorThemeChange += ChangeColors;
        }

        public void SelectTab()
        {
            isSelected = true;
            SetSelectColor();
        }

        public void UnselectTab()
        {
            // The flag must be cleared before painting, because SetUnselectColor returns early
            // while isSelected is true.
            isSelected = false;
            SetUnselectColor();
        }
        
        public void OnPointerEnter(PointerEventData eventData)
        {
            SetHighlightColor();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            SetUnselectColor();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // There is no pointer-up handler, so the pressed colour stays until the pointer exits
            // or the selection changes.
            SetPressedColors();
        }

        private void OnDestroy()
        {
            ThemeData.OnColorThemeChange -= ChangeColors;
        }

        private void ChangeColors()
        {
            if (isSelected == false)
            {
                SetUnselectColor();
            }
            else
            {
                SetSelectColor();
            }
        }

        private void SetSelectColor()
        {
            _image.color = ThemeData.GetElementColor(ColorsGroup.Additional, 7);
            _label.color = ThemeData.GetElementColor(ColorsGroup.Text, 4);
        }

        private void SetUnselectColor()
        {
            if (isSelected)
            {
                return;
            }
            
            // The colour indices come from casting the ButtonState and TextState enum members to
            // int.
            _image.color = ThemeData.GetElementColor(ColorsGroup.Interactive, (int)ButtonState.BaseEmpty);
            _label.color = ThemeData.GetElementColor(ColorsGroup.Text, (int)TextState.White);
        }
        
        private void SetHighlightColor()
        {
            if (isSelected)
            {
                return;
            }
            
            // Hover and press change only the background; the label keeps its unselected colour.
            _image.color = ThemeData.GetElementColor(ColorsGroup.Interactive, 2);
        }

        private void SetPressedColors()
        {
            if (isSelected)
            {
                return;
            }
            
            _image.color = ThemeData.GetElementColor(ColorsGroup.Interactive, 5);
        }
    }
}
