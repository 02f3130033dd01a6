/*
 * Shows the detail panel for one participant. The title shows number, nickname and rating in three
 * theme colours through TextMeshPro rich text. Points, tie-break and win percentage are filled in,
 * and performance and rival rating show "-". Initialize must run first. It caches the colours as
 * hex strings and subscribes to theme changes. On each theme change, SetColor recomputes the hex
 * strings and re-runs SetParticipant with the stored number and model so the title is rebuilt in
 * the new colours.
 */
using System.Collections.Generic;
using TMPro;
using UI.Components;
using UI.Data;
using UnityEngine;
using UnityEngine.Rendering;
using Utils;

namespace UI.Views
{
    public class PlayerDataTable : MonoBehaviour
    {
        [SerializeField] private TMP_Text _title;

        [Space]
        [SerializeField] private InfoItem _points;
        [SerializeField] private InfoItem _tieBreak;
        [SerializeField] private InfoItem _performance;
        [SerializeField] private InfoItem _victories;
        [SerializeField] private InfoItem _averageRatingRivals;

        [Space]
        [SerializeField] private MatchInfoItem _matchInfoItem;
        [SerializeField] private Transform _matchInfoContent;

        /// <summary>
        /// The number and model are kept so SetColor can redraw the panel after a theme change.
        /// </summary>
        private int _number;
        private ParticipantModel _participantModel;
        private List<MatchInfoItem> _matchInfoItems = new List<MatchInfoItem>();
        /// <summary>
        /// These are six-digit RGB hex strings without '#'. The title markup adds the '#'.
        /// </summary>
        private string _white75Hex;
        private string _white100Hex;
        private string _accent100Hex;

        public void Initialize()
        {
            ThemeData.OnColorThemeChange += SetColor;
            // On the first run the model is still null, so the SetParticipant call inside SetColor
            // returns at once. SetDefaultState then puts "-" in every field.
            SetColor();
            SetDefaultState();
        }

        public void SetParticipant(int number, ParticipantModel participantModel)
        {
            // A null model leaves the panel showing whatever it showed before.
            if (participantModel == null)
            {
                return;
            }

            _number = number;
            _participantModel = participantModel;
            
            // Example: number 3 with rating 1500 gives "<color=#…>3</color>
            // <color=#…>nickname</color> <color=#…>1500</color> ", including the trailing space.
            _title.text = $"<color=#{_white75Hex}>{number}</color> <color=#{_white100Hex}>{participantModel.Nickname}</color> <color=#{_accent100Hex}>{participantModel.Rating}</color> ";
            
            _points.SetValue(participantModel.Points.ToString());
            _tieBreak.SetValue(participantModel.TieBreak.ToString());
            _performance.SetValue("-");
            _averageRatingRivals.SetValue("-");

            ShowMatchList();
            SetVictories();
        }

        public void AddParticipant(ObservableList<ParticipantModel> listChangedEventArgs)
        {
        }

        public void RemoveParticipant(ObservableList<ParticipantModel> listChangedEventArgs)
        {
        }

        private void SetDefaultState()
        {
            _title.text = "";
            _points.SetValue("-");
            _tieBreak.SetValue("-");
            _performance.SetValue("-");
            _victories.SetValue("-");
            _averageRatingRivals.SetValue("-");
        }

        private void SetVictories()
        {
            // The win share is an integer percentage of all results. Multiplying before dividing
            // keeps precision: 2 wins of 3 give 200 / 3 = 66 and "66%", whereas 2 / 3 * 100 would
            // give 0.
            var wins = 0;
            
            foreach (var tourResult in _participantModel.ParticipantTourResults)
            {
                if (tourResult == ParticipantTourResult.Win)
                {
                    wins++;
                }
            }

            // With no results the method returns before dividing by zero, so the victories field
            // keeps its previous text.
            if (_participantModel.ParticipantTourResults.Count == 0)
            {
                return;
            }

            var percents = 100 * wins / _participantModel.ParticipantTourResults.Count;
            _victories.SetValue($"{percents}%");
        }

        private void SetAverageRating()
        {
        }

        private void ShowMatchList()
        {
            ClearMatchList();
            var needMatchCount = 3;
            for (var i = 0; i < needMatchCount; i++)
            {
            }
        }

        /// <summary>
        /// Destroys every spawned match item and empties the list.
        /// </summary>
        private void ClearMatchList()
        {
            foreach (var matchInfoItem in _matchInfoItems)
            {
                Destroy(matchInfoItem.gameObject);
            }
            
            _matchInfoItems.Clear();
        }

        private void SetColor()
        {
            var white75 = ThemeData.GetElementColor(ColorsGroup.Text, 1);
            var white100 = ThemeData.GetElementColor(ColorsGroup.Text, 0);
            var accentLime100 = ThemeData.GetElementColor(ColorsGroup.Text, 6);
            
            _white75Hex = ColorUtility.ToHtmlStringRGB(white75);
            _white100Hex = ColorUtility.ToHtmlStringRGB(white100);
            _accent100Hex = ColorUtility.ToHtmlStringRGB(accentLime100);
            
            // Re-renders the title with the new colours. Before a participant is set, this returns
            // early because the model is null.
            SetParticipant(_number, _participantModel);
        }

        private void OnDestroy()
        {
            ThemeData.OnColorThemeChange -= SetColor;
        }
    }
}
