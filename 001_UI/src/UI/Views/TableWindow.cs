/*
 * Shows a Swiss tournament lobby's title, party count, tour progress and time control, and relays
 * edits of the search field through OnSearchChange. Initialize stores the lobby, hooks the search
 * field and the static theme event, then renders the labels. Every later theme change goes through
 * SetColor, which recomputes the accent hex and re-renders through SetData. Counts above 999 are
 * displayed as "999+". The duration and break labels are written only from outside, through
 * SetDuration and SetBreak.
 */
using System;
using TMPro;
using UI.Data;
using UnityEngine;

namespace UI.Views
{
    public class TableWindow : MonoBehaviour
    {
        [SerializeField] private TMP_Text _title;
        [SerializeField] private TMP_Text _currentParties;
        [SerializeField] private TMP_Text _tours;
        [SerializeField] private TMP_Text _time;
        [SerializeField] private TMP_Text _break;
        [SerializeField] private TMP_Text _duration;
        [SerializeField] private TMP_InputField _search;
        /// <summary>
        /// Accent color as six hex digits without '#', set by SetColor and embedded in the
        /// rich-text color tags; it is null until SetColor first runs.
        /// </summary>
        private string _hexColor;

        private SwissTournamentLobby _swissTournamentLobby;
        public event Action<string> OnSearchChange;
        
        public void Initialize(in SwissTournamentLobby swissTournamentLobby)
        {
            _swissTournamentLobby = swissTournamentLobby;
            // Every edit of the search text, keystroke by keystroke, is forwarded to
            // OnSearchChange subscribers.
            _search.onValueChanged.AddListener(ValueChange);
            ThemeData.OnColorThemeChange += SetColor;
            // SetColor must run before the text is built because the labels embed _hexColor; it
            // already renders once, and the SetData call below renders again.
            SetColor();
            SetData(in swissTournamentLobby);
        }

        public void SetDuration(string duration)
        {
            _duration.text = duration;
        }

        public void SetBreak(string breakTime)
        {
            _break.text = breakTime;
        }

        public void SetData(in SwissTournamentLobby swissTournamentLobby)
        {
            _swissTournamentLobby = swissTournamentLobby;
            _title.text = _swissTournamentLobby.Title;
            SetParties();
            SetTours();
            // MainTime is integer-divided by 60, so MainTime 300 with AdditionalTime 3 shows 5+3,
            // and MainTime 90 shows 1.
            _time.text = $"Время: <color=#{_hexColor}>{ _swissTournamentLobby.MainTime / 60}+{_swissTournamentLobby.AdditionalTime}</color>";
        }
        
        private void SetParties()
        {
            const int max = 999;
            string currentParties = _swissTournamentLobby.CurrentRoundsCount.Value.ToString();
            
            // Only the display is capped: 1000 becomes "999+", while 999 stays "999".
            if (_swissTournamentLobby.CurrentRoundsCount.Value > max)
            {
                currentParties = $"{max}+";
            }

            _currentParties.text = currentParties;
        }
        
        private void SetTours()
        {
            const int max = 999;
            string currentTour = _swissTournamentLobby.CurrentTour.Value.ToString();
            string totalTours = _swissTournamentLobby.TotalTours.ToString();
            
            if (_swissTournamentLobby.CurrentTour.Value > max)
            {
                currentTour = $"{max}+";
            }

            if (_swissTournamentLobby.TotalTours > max)
            {
                totalTours = $"{max}+";
            }

            // The tours label reads current/total, and each side is capped on its own, so 5 of
            // 1200 shows 5/999+.
            _tours.text =$"Туров: <color=#{_hexColor}>{currentTour}/{totalTours}</color>";
        }

        private void ValueChange(string value)
        {
            OnSearchChange?.Invoke(value);
        }
        
        private void SetColor()
        {
            var elementColor = ThemeData.GetElementColor(ColorsGroup.Text, 6);
            _hexColor = ColorUtility.ToHtmlStringRGB(elementColor);
            SetData(in _swissTournamentLobby);
        }
        
        /// <summary>
        /// ThemeData's event is static, so without this removal it would keep calling SetColor on a
        /// destroyed window.
        /// </summary>
        private void OnDestroy()
        {
            _search.onValueChanged.RemoveAllListeners();
            ThemeData.OnColorThemeChange -= SetColor;
        }
    }
}
