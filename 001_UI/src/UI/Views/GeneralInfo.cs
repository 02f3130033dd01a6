/*
 * Computes tournament-wide statistics from every participant's tour results and writes them into
 * info items as text. Initialize runs the setters in a fixed order, and that order matters.
 * SetGamePlayed fills _allMatches, which CalculatePercentages later uses as the denominator for
 * the win, draw, late and lack percentages. Calling a percentage setter before SetGamePlayed would
 * divide by a stale or zero total.
 */
using System.Linq;
using UI.Components;
using UI.Data;
using UnityEngine;
using Utils;

namespace UI.Views
{
    public class GeneralInfo : MonoBehaviour
    {
        [SerializeField] private InfoItem _averageRating;
        [SerializeField] private InfoItem _gamesPlayed;
        [SerializeField] private InfoItem _whiteWins;
        [SerializeField] private InfoItem _blackWins;
        [SerializeField] private InfoItem _win;
        [SerializeField] private InfoItem _draw;
        [SerializeField] private InfoItem _late;
        [SerializeField] private InfoItem _lack;

        /// <summary>
        /// The number of games played, after halving, because each game shows up in both players'
        /// result lists.
        /// </summary>
        private int _matchesPlayed;
        /// <summary>
        /// The percentage denominator: games played plus every other per-participant result, such
        /// as Late, Absent, LackOfOpponent or InGame.
        /// </summary>
        private int _allMatches;

        public void Initialize(in SwissTournamentLobby swissTournamentLobby)
        {
            SetRating(swissTournamentLobby.Participants);
            SetGamePlayed(swissTournamentLobby.Participants);
            SetWin(swissTournamentLobby.Participants);
            SetDraw(swissTournamentLobby.Participants);
            SetLack(swissTournamentLobby.Participants);
            SetLate(swissTournamentLobby.Participants);
        }

        private void SetRating(ObservableList<ParticipantModel> participantModels)
        {
            // Integer division truncates, e.g. ratings 1500 and 1601 give 1550; an empty list
            // shows 0.
            var rating = participantModels.Count == 0
                ? 0
                : participantModels.Sum(participant => participant.Rating) / participantModels.Count;
            _averageRating.SetValue(rating.ToString());
        }

        private void SetGamePlayed(ObservableList<ParticipantModel> participantModels)
        {
            _matchesPlayed = 0;
            _allMatches = 0;

            // For example, two participants with results Win and Absent, and Loose and Absent,
            // give a raw played count of 2, halved to 1. The other count comes to 2, so
            // _allMatches is 3.
            foreach (var participant in participantModels)
            {
                foreach (var tourResult in participant.ParticipantTourResults)
                {
                    if (tourResult == ParticipantTourResult.Win 
                        || tourResult == ParticipantTourResult.Loose
                        || tourResult == ParticipantTourResult.Draw)
                    {
                        _matchesPlayed++;
                        continue;
                    }

                    _allMatches++;
                }
            }

            // Integer halving: a raw count of 3 gives 1.
            _matchesPlayed /= 2;
            _allMatches += _matchesPlayed;
            _gamesPlayed.SetValue(_matchesPlayed.ToString());
        }

        private void SetWin(ObservableList<ParticipantModel> participantModels)
        {
            var winCount = participantModels
                .SelectMany(participant => participant.ParticipantTourResults)
                .Count(tourResult => tourResult == ParticipantTourResult.Win);

            _win.SetValue(CalculatePercentages(winCount));
        }

        private void SetDraw(ObservableList<ParticipantModel> participantModels)
        {
            var drawCount = participantModels
                .SelectMany(participant => participant.ParticipantTourResults)
                .Count(tourResult => tourResult == ParticipantTourResult.Draw);

            // Draws are halved to match the per-game count in SetGamePlayed. Wins, lates and lacks
            // are counted once per entry.
            drawCount /= 2;
            _draw.SetValue(CalculatePercentages(drawCount));
        }

        private void SetLate(ObservableList<ParticipantModel> participantModels)
        {
            var lateCount = participantModels
                .SelectMany(participant => participant.ParticipantTourResults)
                .Count(tourResult => tourResult == ParticipantTourResult.Late);

            _late.SetValue(CalculatePercentages(lateCount));
        }

        private void SetLack(ObservableList<ParticipantModel> participantModels)
        {
            var lackCount = participantModels
                .SelectMany(participant => participant.ParticipantTourResults)
                .Count(tourResult => tourResult == ParticipantTourResult.LackOfOpponent);

            _lack.SetValue(CalculatePercentages(lackCount));
        }

        /// <summary>
        /// Turns a count into a share of _allMatches, rounded to a whole percent.
        /// </summary>
        private string CalculatePercentages(int matchesNumber)
        {
            // A zero count returns "0%" directly and never divides.
            if (matchesNumber <= 0)
            {
                return $"{matchesNumber}%";
            }

            // Math.Round uses banker's rounding. With _allMatches 3 and a count of 1, 33.33
            // becomes "33%". With _allMatches 8 and a count of 1, 12.5 becomes "12%".
            var percentages = System.Math.Round(100f / _allMatches * matchesNumber);
            return $"{percentages}%";
        }
    }
}
