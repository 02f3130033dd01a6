/*
 * Themed button that recolours its substrate and icon from ThemeData for the default, pressed and
 * disabled states. It forwards clicks as OnButtonClick once Initialize has run. EnableButton and
 * DisableButton set interactable and paint the matching state. The pointer handlers switch to
 * pressed on down and back to default on up, but only while the button is interactable, so a
 * disabled button keeps its disabled look.
 */
using System;
using UI.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

namespace UI
{
    public class AdditionalButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField]
        private Button _button;

        [SerializeField]
        private Image _substrate;

        [SerializeField]
        private Image _icon;

        public event Action OnButtonClick;

        public void Initialize()
        {
            // Each call adds another listener, so calling Initialize twice raises OnButtonClick
            // twice per click.
            _button.onClick.AddListener(() => OnButtonClick?.Invoke());
        }

        public void EnableButton()
        {
            _button.interactable = true;
            
            SetDefaultColors();
        }
        
        public void DisableButton()
        {
            _button.interactable = false;
            
            SetDisabledColors();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (_button.interactable == false)
            {
                return;
            }
            
            SetPressedColors();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (_button.interactable == false)
            {
                return;
            }
            
            SetDefaultColors();
        }
        
        /// <summary>
        /// The default and disabled looks differ only in the substrate index, 2 against 1; the icon
        /// uses Text index 7 in both.
        /// </summary>
        private void SetDefaultColors()
        {
            _substrate.color = ThemeData.GetElementColor(ColorsGroup.Interactive, 2);
            _icon.color = ThemeData.GetElementColor(ColorsGroup.Text, 7);
        }
        
        private void SetPressedColors()
        {
            _substrate.color = ThemeData.GetElementColor(ColorsGroup.Interactive, 5);
            _icon.color = ThemeData.GetElementColor(ColorsGroup.Base, 4);
        }
        
        private void SetDisabledColors()
        {
            _substrate.color = ThemeData.GetElementColor(ColorsGroup.Interactive, 1);
            _icon.color = ThemeData.GetElementColor(ColorsGroup.Text, 7);
        }
    }
}
