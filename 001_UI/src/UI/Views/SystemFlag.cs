/*
 * A clickable tile for one tournament system that shows how many tournaments are available. It is
 * interactable only while that count is above zero. Its six images are recoloured from ThemeData
 * for the default, hover, press and disabled states. Initialize wires the button to raise
 * OnButtonClick with the inspector-set system and subscribes to theme changes; OnDestroy removes
 * both. A theme change rebuilds the hex colours and rewrites the text from the stored count.
 */
using System;
using UI.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using Object = UnityEngine.Object;

namespace UI.Views
{
    public class SystemFlag : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
    {
        /// <summary>
        /// Set in the inspector; this value is what OnButtonClick reports, so three tiles can share
        /// one handler type.
        /// </summary>
        [SerializeField] private TournamentSystem _tournamentSystem;
        [SerializeField] [Space] private Button _button;
        [SerializeField] private TMP_Text _availableTournaments;
        [Space]
        [SerializeField] private Image _icon;
        [SerializeField] private Image _fixingFlagBackground;
        [SerializeField] private Image _backStroke;
        [SerializeField] private Image _frontStroke;
        [SerializeField] private Image _backBackground;
        [SerializeField] private Image _frontBackground;

        /// <summary>
        /// Last count shown, kept so SetColors can rebuild the text and the enabled state after a
        /// theme change.
        /// </summary>
        private int _numberTournaments;
        /// <summary>
        /// Hex colour for the number in the rich text; _additionalColor colours the label before
        /// it.
        /// </summary>
        private string _accentColor;
        private string _additionalColor;

        public event Action<TournamentSystem> OnButtonClick;
        
        
        /// <summary>
        /// SetColors runs SetNumberTournaments with the stored count, which is 0 on the first call,
        /// so the tile is briefly disabled until the real count is applied on the next line.
        /// </summary>
        public void Initialize(int numberTournaments)
        {
            _button.onClick.AddListener(() => { OnButtonClick?.Invoke(_tournamentSystem); });
            ThemeData.OnColorThemeChange += SetColors;
            SetColors();
            SetNumberTournaments(numberTournaments);
        }

        /// <summary>
        /// Offline reuses the zero-count path, which shows 0 and disables the button.
        /// </summary>
        public void SetOfflineStatus()
        {
            SetNumberTournaments(0);
        }

        /// <summary>
        /// For a count of 3 the text is the available-tournaments label in the additional colour
        /// followed by "3" in the accent colour, and then the interactable state is updated.
        /// </summary>
        public void SetNumberTournaments(int numberTournaments)
        {
            _numberTournaments = numberTournaments;
            _availableTournaments.text = $"<color=#{_additionalColor}>Турниров доступно - </color><color=#{_accentColor}>{numberTournaments}</color>";
            SetInteractableStatus(numberTournaments);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            SetHighlightColors();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            SetDefaultColors();
        }

        /// <summary>
        /// The pressed colours stay until the pointer leaves or another state change recolours the
        /// tile.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            SetClickColors();
        }

        /// <summary>
        /// Returns early on a disabled button so hover and exit events cannot overwrite the
        /// disabled colours.
        /// </summary>
        private void SetDefaultColors()
        {
            if(!_button.interactable)
                return;
            _fixingFlagBackground.color = ThemeData.GetElementColor(ColorsGroup.Base, 5);
            _icon.color = ThemeData.GetElementColor(ColorsGroup.Base, 2);
            _backStroke.color = ThemeData.GetElementColor(ColorsGroup.Base, 3);
            _frontStroke.color = ThemeData.GetElementColor(ColorsGroup.Base, 3);
            _backBackground.color = ThemeData.GetElementColor(ColorsGroup.Additional, 13);
            _frontBackground.color = ThemeData.GetElementColor(ColorsGroup.Base, 6);
        }

        private void SetHighlightColors()
        {
            if(!_button.interactable)
                return;
            _fixingFlagBackground.color = ThemeData.GetElementColor(ColorsGroup.Base, 5);
            _icon.color = ThemeData.GetElementColor(ColorsGroup.Base, 4);
            _backStroke.color = ThemeData.GetElementColor(ColorsGroup.Base, 4);
            _frontStroke.color = ThemeData.GetElementColor(ColorsGroup.Base, 4);
            _backBackground.color = ThemeData.GetElementColor(ColorsGroup.Additional, 13);
            _frontBackground.color = ThemeData.GetElementColor(ColorsGroup.Interactive, (int)ButtonState.Highlighted);
        }

        private void SetClickColors()
        {
            if(!_button.interactable)
                return;
            _fixingFlagBackground.color = ThemeData.GetElementColor(ColorsGroup.Base, 5);
            _icon.color = ThemeData.GetElementColor(ColorsGroup.Interactive, (int)ElementColorsInteractive.AccentDarkness);
            _backStroke.color = ThemeData.GetElementColor(ColorsGroup.Interactive, (int)ElementColorsInteractive.AccentDarkness);
            _frontStroke.color = ThemeData.GetElementColor(ColorsGroup.Interactive, (int)ElementColorsInteractive.AccentDarkness);
            _backBackground.color = ThemeData.GetElementColor(ColorsGroup.Additional, 13);
            _frontBackground.color = ThemeData.GetElementColor(ColorsGroup.Interactive, (int)ButtonState.Click);
        }

        /// <summary>
        /// Unlike the other colour sets this one has no interactable guard, because it is applied
        /// only when the button is disabled.
        /// </summary>
        private void SetDisableColors()
        {
            _fixingFlagBackground.color = ThemeData.GetElementColor(ColorsGroup.Interactive, (int)ElementColorsInteractive.Disabled);
            _icon.color = ThemeData.GetElementColor(ColorsGroup.Base, 2);
            _backStroke.color = ThemeData.GetElementColor(ColorsGroup.Text, 9);
            _frontStroke.color = ThemeData.GetElementColor(ColorsGroup.Text, 9);
            _backBackground.color = ThemeData.GetElementColor(ColorsGroup.Interactive, (int)ElementColorsInteractive.Disabled);
            _frontBackground.color = ThemeData.GetElementColor(ColorsGroup.Interactive, (int)ElementColorsInteractive.Disabled);
        }

        /// <summary>
        /// A count of 0 or less disables the button and applies the disabled colours; a positive
        /// count enables it with the default colours.
        /// </summary>
        private void SetInteractableStatus(int number)
        {
            if (number > 0)
            {
                _button.interactable = true;
                SetDefaultColors();
            }
            else
            {
                _button.interactable = false;
                SetDisableColors();
            }
        }
        
        /// <summary>
        /// SetDefaultColors does nothing while the button is disabled, so SetNumberTournaments runs
        /// afterwards to reapply the correct state with the new theme.
        /// </summary>
        private void SetColors()
        {
            Color color = ThemeData.GetElementColor(ColorsGroup.Interactive, 7);
            _accentColor = ColorUtility.ToHtmlStringRGB(color);
            
            color = ThemeData.GetElementColor(ColorsGroup.Text, 1);
            _additionalColor = ColorUtility.ToHtmlStringRGB(color);
            
            SetDefaultColors();
            SetNumberTournaments(_numberTournaments);
        }

        /// <summary>
        /// Detaching from ThemeData prevents theme changes from reaching a destroyed tile.
        /// </summary>
        private void OnDestroy()
        {
            _button.onClick.RemoveAllListeners();
            ThemeData.OnColorThemeChange -= SetColors;
        }
    }
}
