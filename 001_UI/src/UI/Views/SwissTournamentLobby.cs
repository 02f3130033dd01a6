/*
 * Serializable data for one Swiss tournament lobby, plus relay methods that turn calls into
 * events. The constructor gives every reference field a non-null default: empty strings, new
 * observables, an empty list and a new header model. Listeners can therefore attach to
 * CurrentTour, CurrentRoundsCount, Participants and the header right after construction. Each
 * public method raises its matching event when it has listeners. SwissTournamentPresenter attaches
 * the view's subscribe, unsubscribe, play and pause clicks to these methods and calls
 * BackButtonClick on back.
 */
using System;
using System.Collections.Generic;
using UI.Data;
using Utils;

namespace UI.Views
{
    [Serializable]
    public class SwissTournamentLobby : IModel
    {
        public string Id;
        public string Title;
        public int TotalTours;
        /// <summary>
        /// Observable, so listeners learn when the tour changes. Plain ints such as TotalTours give
        /// no notice when they change.
        /// </summary>
        public Observable<int> CurrentTour;
        public int MainTime;
        public int AdditionalTime;
        public Observable<int> CurrentRoundsCount;
        public ObservableList<ParticipantModel> Participants;
        public string OwnerUserID;
        public TournamentHeaderModel TournamentHeaderModel;

        public int TimeBeforeGamesStart;

        public SwissTournamentLobby()
        {
            Id = string.Empty;
            Title = string.Empty;
            TotalTours = 0;
            CurrentTour = new Observable<int>();
            MainTime = 0;
            AdditionalTime = 0;
            CurrentRoundsCount = new Observable<int>();
            Participants = new ObservableList<ParticipantModel>();
            OwnerUserID = string.Empty;
            TournamentHeaderModel = new TournamentHeaderModel();
            TimeBeforeGamesStart = 0;
        }

        /// <summary>
        /// The first four events carry the id string passed to the matching method unchanged.
        /// </summary>
        public event Action<string> OnSubscribeClick;
        public event Action<string> OnUnsubscribeClick;
        public event Action<string> OnPlayClick;
        public event Action<string> OnPauseClick;
        public event Action OnBackButtonClick;
        public event Action OnChangeView;
        public event Action<List<ParticipantModel>> OnFinishTournament;
        public event Action<int> OnStartBreak;
        public event Action<int> OnSetBreak;
        public event Action OnClearBreak;

        public void SubscribeClick(string id)
        {
            OnSubscribeClick?.Invoke(id);
        }
        
        public void UnsubscribeClick(string id)
        {
            OnUnsubscribeClick?.Invoke(id);
        }

        public void PlayClick(string id)
        {
            OnPlayClick?.Invoke(id);
        }

        public void PauseClick(string id)
        {
            OnPauseClick?.Invoke(id);
        }

        public void BackButtonClick()
        {
            OnBackButtonClick?.Invoke();
        }

        public void ChangeView()
        {
            OnChangeView?.Invoke();
        }

        public void FinishTournament(List<ParticipantModel> participantModels)
        {
            OnFinishTournament?.Invoke(participantModels);
        }

        public void StartBreak(int breakTime)
        {
            OnStartBreak?.Invoke(breakTime);
        }

        public void SetBreak(int breakTime)
        {
            OnSetBreak?.Invoke(breakTime);
        }

        public void ClearBreak()
        {
            OnClearBreak?.Invoke();
        }
    }
}
