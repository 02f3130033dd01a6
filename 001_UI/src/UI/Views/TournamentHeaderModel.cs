/*
 * Carries one tournament's header data and turns user actions into events keyed by tournament id.
 * The presenter calls TournamentEntry, SubscribeClick and UnsubscribeClick, and outside listeners
 * react to the matching events. The constructor fills every observable, so views can attach
 * ValueChanged handlers right away without null checks.
 */
using System;
using UI.Data;

namespace UI.Views
{
    public class TournamentHeaderModel
    {
        public event Action<string> OnTournamentEntry;
        public event Action<string> OnSubscribeClick;
        public event Action<string> OnUnsubscribeClick;
        
        public string Id;
        public string Title;
        public int TotalTours;
        public Observable<int> PassedTours;
        public Observable<int> Participants;
        public int MainTime;
        public int AdditionalTime;
        public DateTime StartDate;
        public Observable<ParticipantStatus> ParticipantStatus;
        /// <summary>
        /// Read by TournamentItem as a number of seconds added to StartDate to get the end of the
        /// waiting period.
        /// </summary>
        public int TimeBeforeGamesStart;

        public TournamentHeaderModel()
        {
            Id = string.Empty;
            Title = string.Empty;
            TotalTours = 0;
            PassedTours = new Observable<int>();
            Participants = new Observable<int>();
            MainTime = 0;
            AdditionalTime = 0;
            // The default DateTime lies in the past, so TournamentItem.SetDuration treats an unset
            // start date as already started.
            StartDate = new DateTime();
            ParticipantStatus = new Observable<ParticipantStatus>();
            TimeBeforeGamesStart = 0;
        }

        public void TournamentEntry(string id)
        {
            OnTournamentEntry?.Invoke(id);
        }

        public void SubscribeClick(string id)
        {
            OnSubscribeClick?.Invoke(id);
        }
        
        public void UnsubscribeClick(string id)
        {
            OnUnsubscribeClick?.Invoke(id);
        }

    }
}
