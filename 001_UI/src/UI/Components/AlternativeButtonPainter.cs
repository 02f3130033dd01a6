/*
 * Paints a background image and a text label in the same theme colour for the rest, hover and
 * press states. Each colour is read from ThemeData at every change rather than cached. Awake
 * subscribes SetDefaultColors to theme changes and applies it once, so a theme switch puts the
 * element back in its rest colours even while it is hovered. There is no release handler, so after
 * a press the click colour stays until the pointer leaves or enters again.
 */
using JetBrains.Annotations;
using NaughtyAttributes;
using UI.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.Components
{
    public class AlternativeButtonPainter : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
    {
        [SerializeField] private Image _substrate;
        [SerializeField] private TMPro.TMP_Text _lable;
        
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

        /// <summary>
        /// An inspector button through the NaughtyAttributes Button attribute; it fills _substrate
        /// with the Image on this GameObject, or null if there is none.
        /// </summary>
        [Button]
        private void SetSubstrate()
        {
            _substrate = gameObject.GetComponent<Image>();
        }
        
        private void SetDefaultColors()
        {
            _substrate.color = ThemeData.GetElementColor(ColorsGroup.Interactive, (int) ButtonState.Default);
            _lable.color = ThemeData.GetElementColor(ColorsGroup.Interactive, (int) ButtonState.Default);
        }
        
        private void SetHighlightColors()
        {
            _substrate.color = ThemeData.GetElementColor(ColorsGroup.Interactive, (int) ButtonState.Highlighted);
            _lable.color = ThemeData.GetElementColor(ColorsGroup.Interactive, (int) ButtonState.Highlighted);
        }

        private void SetClickColors()
        {
            _substrate.color = ThemeData.GetElementColor(ColorsGroup.Interactive, (int) ButtonState.Click);
            _lable.color = ThemeData.GetElementColor(ColorsGroup.Interactive, (int) ButtonState.Click);
        }
    }
}
