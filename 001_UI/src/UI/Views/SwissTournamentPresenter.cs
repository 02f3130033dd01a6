/*
 * Connects the Swiss tournament view to the lobby held by a model wrapper and to the menu
 * presenter. The constructor initializes the view with the current lobby, pushes the sorted
 * participants, sets the back button and then subscribes. After that, view clicks go to the
 * current lobby's methods, a lobby swap runs SetSwissTournamentLobby, and participant status
 * changes recheck the back button. Every list sent to the view comes from GetSortedParticipants,
 * which ranks by points and then by rating.
 */
using System;
using Classes;
using System.Collections.Generic;
using System.Linq;
using UI.Data;

namespace UI.Views
{
    public class SwissTournamentPresenter : IUnsubscribe
    {
        private readonly UIMenuPresenter _uiMenuPresenter;
        private readonly SwissTournamentView _swissTournamentView;
        private readonly SwissTournamentModelWrapper _swissTournamentModelWrapper;

        /// <summary>
        /// If the presenter is not a UIMenuPresenter, it logs and returns with the fields unset, so
        /// the view is neither initialized nor subscribed.
        /// </summary>
        public SwissTournamentPresenter(UIMenuPresenterBase presenter, SwissTournamentModelWrapper swissTournamentModelWrapper,
            SwissTournamentView swissTournamentView)
        {
            var uiMenuPresenter = presenter as UIMenuPresenter;
            if (uiMenuPresenter == null)
            {
                ValravioLogger.Log(LogLevel.Error,
                    "Class: 'SwissTournamentPresenter', Method: 'ctor', Message: 'presenter is not UIMenuPresenter'");
                return;
            }

            _uiMenuPresenter = uiMenuPresenter;
            
            _swissTournamentModelWrapper = swissTournamentModelWrapper;
            
            //установка дочернего представителя (view)
            _swissTournamentView = swissTournamentView;

            //инициализация вида, так как это стартовый выбор в меню, инцилизация по умолчанию
            swissTournamentView.Initialize(swissTournamentModelWrapper.SwissTournamentLobby.Value);
            try
            {
                var sortedParticipants = GetSortedParticipants();
                swissTournamentView.SetParticipantModels(sortedParticipants);
            }
            catch (Exception e)
            {
                ValravioLogger.Log(LogLevel.Error, "Class: 'SwissTournamentPresenter', Method: 'ctor', Message: 'catch'");
                Console.WriteLine(e);
                throw;
            }
            
            // Sets the back button from the current status now. The status subscription below
            // handles later changes.
            SetInteractableBackButton();
            
            Subscribe();
        }

        /// <summary>
        /// Rereads the title data, then re-sorts the whole list and sends it to the view.
        /// </summary>
        public void RefreshDisplayedData()
        {
            _swissTournamentView.UpdateTitleData();

            try
            {
                var participantModels = GetSortedParticipants();
                _swissTournamentView.SetParticipantModels(participantModels);
            }
            catch (Exception e)
            {
                ValravioLogger.Log(LogLevel.Error, "Class: 'SwissTournamentPresenter', Method: 'RefreshDisplayedData', Message: 'catch'");
                Console.WriteLine(e);
                throw;
            }
        }

        /// <summary>
        /// Detaches from whichever lobby the wrapper currently holds.
        /// </summary>
        public void Unsubscribe()
        {
            Unsubscribe(_swissTournamentModelWrapper.SwissTournamentLobby.Value);
        }

        /// <summary>
        /// Takes the lobby explicitly so SetSwissTournamentLobby can pass the previous one. The
        /// view's click events lose exactly the delegates that Subscribe bound to that lobby's
        /// methods.
        /// </summary>
        private void Unsubscribe(SwissTournamentLobby lobby)
        {
            _swissTournamentView.OnBackClick -= BackClick;
            _swissTournamentView.OnSubscribeClick -= lobby.SubscribeClick;
            _swissTournamentView.OnUnsubscribeClick -= lobby.UnsubscribeClick;
            _swissTournamentView.OnPlayClick -= lobby.PlayClick;
            _swissTournamentView.OnPauseClick -=  lobby.PauseClick;

            if (_swissTournamentModelWrapper == null || _swissTournamentModelWrapper.SwissTournamentLobby == null)
            {
                var message = "_swissTournamentModelWrapper == null ||  _swissTournamentModelWrapper.SwissTournamentLobby == null";
                ValravioLogger.Log(LogLevel.Error, $"Class: 'SwissTournamentPresenter', Method: 'Unsubscribe', Message: '{message}'");
                return;
            }

            // This must detach from the same lobby header that Subscribe attached to: in
            // SetSwissTournamentLobby, where Value has already changed, that is the previous one.
            _swissTournamentModelWrapper.SwissTournamentLobby.ValueChanged -= SetSwissTournamentLobby;
            lobby.TournamentHeaderModel.ParticipantStatus.ValueChanged -=
                SetParticipantStatus;
        }
        
        /// <summary>
        /// Binds to whatever lobby Value holds at call time, so during a swap it has to run after
        /// Value has changed.
        /// </summary>
        private void Subscribe()
        {
            _swissTournamentView.OnBackClick += BackClick;
            _swissTournamentView.OnSubscribeClick += _swissTournamentModelWrapper.SwissTournamentLobby.Value.SubscribeClick;
            _swissTournamentView.OnUnsubscribeClick += _swissTournamentModelWrapper.SwissTournamentLobby.Value.UnsubscribeClick;
            _swissTournamentView.OnPlayClick += _swissTournamentModelWrapper.SwissTournamentLobby.Value.PlayClick;
            _swissTournamentView.OnPauseClick += _swissTournamentModelWrapper.SwissTournamentLobby.Value.PauseClick;
            
            if (_swissTournamentModelWrapper == null || _swissTournamentModelWrapper.SwissTournamentLobby == null)
            {
                var message = "_swissTournamentModelWrapper == null ||  _swissTournamentModelWrapper.SwissTournamentLobby == null";
                ValravioLogger.Log(LogLevel.Error, $"Class: 'SwissTournamentPresenter', Method: 'Subscribe', Message: '{message}'");
                return;
            }
                
            _swissTournamentModelWrapper.SwissTournamentLobby.ValueChanged += SetSwissTournamentLobby;
            _swissTournamentModelWrapper.SwissTournamentLobby.Value.TournamentHeaderModel.ParticipantStatus.ValueChanged +=
                SetParticipantStatus;
        }

        /// <summary>
        /// Detaching from the previous lobby before Subscribe reads the new Value moves every
        /// handler to the current lobby. Otherwise the view's clicks would still reach the old
        /// lobby.
        /// </summary>
        private void SetSwissTournamentLobby(SwissTournamentLobby current, SwissTournamentLobby previous)
        {
            Unsubscribe(previous);
            Subscribe();
            
            // Then refreshes the view with the new lobby's data, participants and back button
            // state.
            _swissTournamentView.UpdateSwissTournamentModel(current);
            var participantModels = GetSortedParticipants();
            _swissTournamentView.SetParticipantModels(participantModels);
            SetInteractableBackButton();
        }

        private void UpdateTitleData(int current, int previous)
        {
            _swissTournamentView.UpdateTitleData();
        }

        /// <summary>
        /// Like RemoveParticipant and ChangePoints, it ignores the change details and re-sorts and
        /// resends the whole list.
        /// </summary>
        private void AddParticipant(Utils.ObservableList<ParticipantModel> sender, Utils.ListChangedEventArgs<ParticipantModel> e)
        {
            var participantModels = GetSortedParticipants();
            _swissTournamentView.SetParticipantModels(participantModels);
        }

        private void RemoveParticipant(Utils.ObservableList<ParticipantModel> sender, Utils.ListChangedEventArgs<ParticipantModel> e)
        {
            var participantModels = GetSortedParticipants();
            _swissTournamentView.SetParticipantModels(participantModels);
        }
        /// <summary>
        /// Notifies the lobby first, then asks the menu presenter to show the Swiss tournament
        /// selection.
        /// </summary>
        private void BackClick()
        {
            _swissTournamentModelWrapper.SwissTournamentLobby.Value.BackButtonClick();
            _uiMenuPresenter.ShowTournamentSelection(TournamentSystem.Swiss);
        }

        /// <summary>
        /// Builds a new list. Participants with non-null, non-zero Points come first, by Points
        /// descending. Those with null or zero Points follow, by Rating descending. Example: Points
        /// 5, null (rating 1500), 3, 0 (rating 1700) give 5, 3, the zero entry, then the null
        /// entry. OrderByDescending is stable, so ties keep the lobby's order.
        /// </summary>
        private List<ParticipantModel> GetSortedParticipants()
        {
            var participantModels = new List<ParticipantModel>();
            var modelsHavingPoints = _swissTournamentModelWrapper.SwissTournamentLobby.Value.Participants.Where((item)=> item.Points != null && item.Points != 0).ToList();
            var orderedModelsHavingPoints = modelsHavingPoints.OrderByDescending((item) => item.Points.Value);
            var modelsNotHavingPoints = _swissTournamentModelWrapper.SwissTournamentLobby.Value.Participants.Where((item)=> item.Points == null || item.Points == 0).ToList();
            IOrderedEnumerable<ParticipantModel> orderedModelNotHavingPoints = null;
            
            if (modelsNotHavingPoints.Count != 0)
            {
                orderedModelNotHavingPoints = modelsNotHavingPoints.OrderByDescending((item) => item.Rating);
            }
            
            
            foreach (var item in orderedModelsHavingPoints)
            {
                participantModels.Add(item);
            }
            
            if (orderedModelNotHavingPoints != null)
            {
                participantModels.AddRange(orderedModelNotHavingPoints);
            }
            return participantModels;
        }

        private void SubscribeParticipants()
        {
        }

        private void UnsubscribeParticipants()
        {
        }

        private void ChangePoints(float current, float previous)
        {
            var participantModels = GetSortedParticipants();
            _swissTournamentView.SetParticipantModels(participantModels);
        }
        /// <summary>
        /// Rechecks the back button on every status change, because its rule depends on the status.
        /// </summary>
        private void SetParticipantStatus(ParticipantStatus current, ParticipantStatus previous)
        {
            SetInteractableBackButton();
        }

        /// <summary>
        /// Back is disabled only when the user is signed on and the header's StartDate is earlier
        /// than the local DateTime.Now. Guests, or a start still in the future, leave it enabled.
        /// </summary>
        private void SetInteractableBackButton()
        {
            var participantStatus = _swissTournamentModelWrapper.SwissTournamentLobby.Value.TournamentHeaderModel.ParticipantStatus.Value;
            var startTime = _swissTournamentModelWrapper.SwissTournamentLobby.Value.TournamentHeaderModel.StartDate;

            if (participantStatus == ParticipantStatus.SignedOn && startTime < DateTime.Now)
            {
                _swissTournamentView.SetBackButtonInteractableFalse();
                return;
            }
            
            _swissTournamentView.SetBackButtonInteractableTrue();
        }
    }
}
