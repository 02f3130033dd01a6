/*
 * Recolours a button background from theme entries on hover, exit and press, reading each colour
 * from ThemeData at the moment of the change. Awake subscribes SetDefaultColors to theme changes
 * and paints once, so a theme switch returns the background to its rest colour. The label is
 * touched only by SetDisableColors, which paints the inactive background and text colours.
 * SetSubstrate, an inspector button, assigns _substrate from the Image on the same GameObject.
 */
using JetBrains.Annotations;
using NaughtyAttributes;
using UI.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.Components
{
    public class MainButtonPainter : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
    {
        [SerializeField] private Image _substrate;
        [SerializeField] private TMPro.TMP_Text _label;
        
        public void OnPointerEnter(PointerEventData eventData)
        {
            SetHighlightColors();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            SetDefaultColors();
        }
        /// <summary>
        /// There is no release handler, so the click colour stays until the pointer exits or enters
        /// again.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            SetClickColors();
        }
        
        [UsedImplicitly]
        private void Awake()
        {
            ThemeData.OnColorThemeChange += SetDefaultColors;
            SetDefaultColors();
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            ThemeData.OnColorThemeChange -= SetDefaultColors;
        }

        [Button]
        private void SetSubstrate()
        {
            _substrate = gameObject.GetComponent<Image>();
        }
        
        private void SetDefaultColors()
        {
            _substrate.color = ThemeData.GetElementColor(ColorsGroup.Interactive, (int) ButtonState.Default);
        }

        private void SetHighlightColors()
        {
            _substrate.color = ThemeData.GetElementColor(ColorsGroup.Interactive, (int) ButtonState.Highlighted);
        }

        private void SetClickColors()
        {
            _substrate.color = ThemeData.GetElementColor(ColorsGroup.Interactive, (int) ButtonState.Click);
        }

        private void SetDisableColors()
        {
            _substrate.color = ThemeData.GetElementColor(ColorsGroup.Interactive, (int) ButtonState.Inactive);
            _label.color = ThemeData.GetElementColor(ColorsGroup.Text, (int) TextState.Inactive);
        }
    }
}
