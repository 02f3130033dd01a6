/*
 * Shows a Swiss tournament's participants in pages of ten. It also shows a pinned row for the
 * owning user and the subscribe, unsubscribe and play buttons. Initialize wires the navigation and
 * action buttons. SetTournamentHeaderModel and SetOwnerUserID supply the participant status and
 * owner id that SetMainPlayerItem needs. SetData replaces the list and redraws the current page
 * through ShowGroupPlayers, which stores the page index, updates the navigation buttons, fills the
 * reused row items, writes the range label and passes the same slice to the match results table.
 * Row clicks and button clicks are re-raised as this class's events for its owner to handle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Classes;
using TMPro;
using UI.Components;
using UI.Data;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Views
{
    public class SwissTable : Table
    {
        /// <summary>
        /// Row items set in the inspector and reused for every page. InstantiatePlayerList walks
        /// this list, filling one row per participant on the page and disabling the rest.
        /// </summary>
        [Space] [SerializeField] private List<SwissPlayerItem> _swissPlayerItems = new List<SwissPlayerItem>();
        private readonly List<SwissPlayerItem> _swissSystemPlayerItems = new List<SwissPlayerItem>();

        [Header("Navigation block")]
        [SerializeField] private NavigationButton _firstPage;
        [SerializeField] private NavigationButton _previousPage;
        [SerializeField] private TMP_Text _rangeParticipants;
        [SerializeField] private NavigationButton _nextPage;
        [SerializeField] private NavigationButton _lastPage;
        
        [SerializeField] [Header("Tournament Action Buttons")] private AccentButton _subscribe;
        [SerializeField] private AlternativeButton _unsubscribe;
        [SerializeField] private PlayButton _play;

        [SerializeField] [Header("Tables and table content")] private MatchResultsTable _matchResultsTable;
        [SerializeField] private SwissPlayerItem _mainPlayerItem;
        [SerializeField] private SwissPlayerItem _swissPlayerItem;
        [SerializeField] private Transform _swissSystemPlayersContent;
        /// <summary>
        /// Rows per page. Page g covers zero-based indices 10*g to 10*g+9, so page 2 shows indices
        /// 20–29, labelled 21–30.
        /// </summary>
        private const int ContainerCapacity = 10;

        private TournamentHeaderModel _tournamentHeaderModel;
        private List<ParticipantModel> _participantModels;
        /// <summary>
        /// Zero-based page index, kept across SetData calls so a refreshed list stays on the same
        /// page while that page still has rows.
        /// </summary>
        private int _indexDisplayedGroup;
        /// <summary>
        /// Compared with each ParticipantModel.UID to find the pinned row, so SetMainPlayerItem can
        /// only find the owner after SetOwnerUserID has run.
        /// </summary>
        private string _ownerUserID;
        private SwissTournamentLobby _swissTournamentLobby;

        /// <summary>
        /// Raised with the clicked row's one-based overall number and its participant.
        /// </summary>
        public event Action<int, ParticipantModel> OnItemClick;
        public event Action OnSubscribeClick;
        public event Action OnUnsubscribeClick;
        public event Action OnPlayClick;
        public event Action OnPauseClick;

        /// <summary>
        /// Takes the lobby's header model and a list of its participants. If data is missing it
        /// logs and leaves those fields as they were, but still initializes the buttons and
        /// subscribes their clicks. Subscribe only adds handlers, so each call of this method adds
        /// another set.
        /// </summary>
        public void Initialize(in SwissTournamentLobby swissTournamentLobby)
        {
            if (swissTournamentLobby != null && swissTournamentLobby.TournamentHeaderModel != null &&
                swissTournamentLobby.Participants != null)
            {
                _swissTournamentLobby = swissTournamentLobby;
                _tournamentHeaderModel = swissTournamentLobby.TournamentHeaderModel;
                // ToList builds a separate List, so later changes to the lobby's observable list
                // reach this view only through SetData.
                _participantModels = swissTournamentLobby.Participants.ToList();
            }
            else
            {
                var message = "swissTournamentLobby == null || swissTournamentLobby.TournamentHeaderModel == null || " +
                              "swissTournamentLobby.Participants == null";
             
                ValravioLogger.Log(LogLevel.Error, $"Class: 'SwissTable', Method: 'Initialize', Message: '{message}'");
            }

            _firstPage.Initialize();
            _previousPage.Initialize();
            _nextPage.Initialize();
            _lastPage.Initialize();
            _matchResultsTable.Initialize();
            // The pinned owner row starts hidden until SetMainPlayerItem finds the owner and fills
            // it.
            _mainPlayerItem.Disable();

            Subscribe();
        }
        public void SetColors() 
        {
            _matchResultsTable.SetColors();
        }
        /// <summary>
        /// Replaces the list and redraws it, falling back to page 0 when the current page would now
        /// start past the end. Example with 25 participants: on page 3 the first index is 30 and
        /// the last index is 24, so page 0 is shown. On page 2 the first index is 20, so page 2
        /// stays.
        /// </summary>
        public void SetData(List<ParticipantModel> participantModels)
        {
            _participantModels = participantModels;
            
            if (participantModels == null)
            {
                ValravioLogger.Log(LogLevel.Error, "Class: 'SwissTable', Method: 'SetData', Message: 'participantModels == null'");
                return;
            }

            var indexLastParticipant = participantModels.Count - 1;
            var indexFirstElementCurrentGroup = ContainerCapacity * _indexDisplayedGroup;
            
            if (indexLastParticipant < indexFirstElementCurrentGroup)
            {
                ShowGroupPlayers(0);
            }
            else
            {
                ShowGroupPlayers(_indexDisplayedGroup);
            }

            // Re-finds the owner row, since the new order can give it a different rank.
            SetMainPlayerItem();
        }

        /// <summary>
        /// Moves the status listener from the previous header to the new one, so only one header
        /// drives these buttons. It then sets the buttons from the current status at once rather
        /// than waiting for a change.
        /// </summary>
        public void SetTournamentHeaderModel(TournamentHeaderModel tournamentHeaderModel)
        {
            if (tournamentHeaderModel == null || tournamentHeaderModel.ParticipantStatus == null)
            {
                var message = "tournamentHeaderModel == null || tournamentHeaderModel.ParticipantStatus == null";
                ValravioLogger.Log(LogLevel.Error, $"Class: 'SwissTable', Method: 'SetTournamentHeaderModel', Message: '{message}'");
                return;
            }
            
            if (_tournamentHeaderModel != null)
            {
                _tournamentHeaderModel.ParticipantStatus.ValueChanged -= SetParticipantStatus;
            }
            
            _tournamentHeaderModel = tournamentHeaderModel;
            _tournamentHeaderModel.ParticipantStatus.ValueChanged += SetParticipantStatus;

            // A guest (not signed on) has no own entry, so the pinned item is hidden and
            // SetMainPlayerItem is skipped.
            if (_tournamentHeaderModel.ParticipantStatus.Value == ParticipantStatus.Guest)
            {
                _subscribe.gameObject.SetActive(true);
                _unsubscribe.gameObject.SetActive(false);
                _play.gameObject.SetActive(false);
                _mainPlayerItem.Disable();
                return;
            }

            // Any non-guest status shows unsubscribe. Play stays hidden in both branches.
            _subscribe.gameObject.SetActive(false);
            _unsubscribe.gameObject.SetActive(true);
            _play.gameObject.SetActive(false);

            SetMainPlayerItem();
        }

        /// <summary>
        /// Also passed to the match results table. SetMainPlayerItem is not rerun here, so the
        /// pinned row reflects this id only after the next SetData or SetTournamentHeaderModel.
        /// </summary>
        public void SetOwnerUserID(string ownerUserID)
        {
            _ownerUserID = ownerUserID;
            _matchResultsTable.SetOwnerUserID(ownerUserID);
        }

        private void PlayClick()
        {
            OnPlayClick?.Invoke();
        }

        private void SubscribeClick()
        {
            OnSubscribeClick?.Invoke();
        }

        private void UnsubscribeClick()
        {
            OnUnsubscribeClick?.Invoke();
        }
        
        /// <summary>
        /// Redraws one page. The index is stored first because SetButtonInteractableStatus and
        /// InstantiatePlayerList both read _indexDisplayedGroup. Each stage logs its own message
        /// and rethrows, so the log names the stage that failed.
        /// </summary>
        private void ShowGroupPlayers(int indexDisplayedGroup)
        {
            _indexDisplayedGroup = indexDisplayedGroup;

            try
            {
                SetButtonInteractableStatus(); 
            }
            catch (Exception e)
            {
                ValravioLogger.Log(LogLevel.Error, "Class: 'SwissTable', Method: 'ShowGroupPlayers', Message: 'catch SetButtonInteractableStatus'");
                Console.WriteLine(e);
                throw;
            }
            
            var indexFirstElementGroup = ContainerCapacity * indexDisplayedGroup;
            var indexLastElement = indexFirstElementGroup + ContainerCapacity - 1;

            // Clamps the last page. With 25 participants, page 2 runs from index 20 to 29, which
            // is clamped to 24, so five rows are shown.
            if (indexLastElement >= _participantModels.Count)
            {
                indexLastElement = _participantModels.Count - 1;
            }

            var displayedParticipants = new List<ParticipantModel>();
            try
            {
                for (var i = indexFirstElementGroup; i <= indexLastElement; i++)
                {
                    displayedParticipants.Add(_participantModels[i]);  
                }                    
            }
            catch (Exception e)
            {
                ValravioLogger.Log(LogLevel.Error, "Class: 'SwissTable', Method: 'ShowGroupPlayers', Message: 'catch i = indexFirstElementGroup; i <= indexLastElement'");
                Console.WriteLine(e);
                throw;
            }

            try
            {
                InstantiatePlayerList(displayedParticipants);
                
                // The argument order is last index then first index, matching
                // SetRangeCurrentGroup's parameters.
                SetRangeCurrentGroup(indexLastElement, indexFirstElementGroup);

                _matchResultsTable.SetParticipantModels(displayedParticipants);
            }
            catch (Exception e)
            {
                ValravioLogger.Log(LogLevel.Error, "Class: 'SwissTable', Method: 'ShowGroupPlayers', Message: 'catch Instantiate'");
                Console.WriteLine(e);
                throw;
            }
        }

        /// <summary>
        /// Converts zero-based indices to one-based numbers. For example, indices 20 and 24 with 25
        /// participants give the label 21-25/25.
        /// </summary>
        private void SetRangeCurrentGroup(int indexLastElement, int indexFirstElementGroup)
        {
            var lastParticipantNumber  = indexLastElement + 1;
            var firstParticipantNamber = indexFirstElementGroup + 1;
            _rangeParticipants.text = $"{firstParticipantNamber}-{lastParticipantNumber}/{_participantModels.Count}";
        }
        
        private void ShowPlayerDetails(int number, ParticipantModel participantModel)
        {
            OnItemClick?.Invoke(number, participantModel);
        }

        /// <summary>
        /// Pool row i gets the number i + 1 + page*10, so row 0 on page 2 is numbered 21.
        /// </summary>
        private void InstantiatePlayerList(List<ParticipantModel> participantModels)
        {
            try
            {
                for (var i = 0; i < _swissPlayerItems.Count; i++)
                {
                    var number = i + 1 + _indexDisplayedGroup * ContainerCapacity;

                    if (i < participantModels.Count)
                    {
                        // Removing the handler before adding it keeps one subscription per row,
                        // because the same items are refilled on every page change.
                        _swissPlayerItems[i].OnItemClick -= ShowPlayerDetails;
                        _swissPlayerItems[i].Initialize(number, participantModels[i]);
                        _swissPlayerItems[i].OnItemClick += ShowPlayerDetails;
                        _swissPlayerItems[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        _swissPlayerItems[i].Disable();
                    }
                }
            }
            catch (Exception e)
            {
                ValravioLogger.Log(LogLevel.Error, "Class: 'SwissTable', Method: 'InstantiatePlayerList', Message: 'catch'");
                Console.WriteLine(e);
                throw;
            }
          
        }

        private void ClearPlayerItemsList()
        {
            foreach (var item in _swissSystemPlayerItems)
            {
                Destroy(item.gameObject);
            }
            _swissSystemPlayerItems.Clear();
        }

        /// <summary>
        /// First and previous are enabled past page 0. Next and last are enabled while 10*(page+1)
        /// &lt; count. With 25 participants, page 1 gives 20 &lt; 25, which enables them, and page
        /// 2 gives 30 &lt; 25, which disables them.
        /// </summary>
        private void SetButtonInteractableStatus()
        {
            if (_indexDisplayedGroup == 0)
            {
                _firstPage.DeactivateInteractable();
                _previousPage.DeactivateInteractable();
            }
            else
            {
                _firstPage.ActivateInteractable();
                _previousPage.ActivateInteractable();
            }

            if ((ContainerCapacity * (_indexDisplayedGroup + 1)) < _participantModels.Count)
            {
                _nextPage.ActivateInteractable();
                _lastPage.ActivateInteractable();
            }
            else
            {
                _nextPage.DeactivateInteractable();
                _lastPage.DeactivateInteractable();
            }
        }

        /// <summary>
        /// Adds handlers without removing any first, and is paired with Unsubscribe in OnDestroy.
        /// </summary>
        private void Subscribe()
        {
            _firstPage.OnButtonClick += ShowFirstPage;
            _previousPage.OnButtonClick += ShowPreviousPage;
            _nextPage.OnButtonClick += ShowNextPage;
            _lastPage.OnButtonClick += ShowLastPage;
            
            _play.OnButtonClick += PlayClick;
             _subscribe.OnButtonClick += SubscribeClick;
             _unsubscribe.OnButtonClick += UnsubscribeClick;
        }
        
        private void Unsubscribe()
        {
            _firstPage.OnButtonClick -= ShowFirstPage;
            _previousPage.OnButtonClick -= ShowPreviousPage;
            _nextPage.OnButtonClick -= ShowNextPage;
            _lastPage.OnButtonClick -= ShowLastPage;
            
            _play.OnButtonClick -= PlayClick;
            _subscribe.OnButtonClick -= SubscribeClick;
            _unsubscribe.OnButtonClick -= UnsubscribeClick;
        }

        /// <summary>
        /// Unity calls this when the object is destroyed. Detaching from the header stops the
        /// header model from calling back into the destroyed view.
        /// </summary>
        private void OnDestroy()
        {
            Unsubscribe();

            if (_tournamentHeaderModel != null && _tournamentHeaderModel.ParticipantStatus != null)
            {
                _tournamentHeaderModel.ParticipantStatus.ValueChanged -= SetParticipantStatus;
            }
        }
 
        /// <summary>
        /// Handles later status changes and sets the same buttons as SetTournamentHeaderModel. For
        /// guests it also clears the owner's match results, but it does not touch the pinned row
        /// item.
        /// </summary>
        private void SetParticipantStatus(ParticipantStatus current, ParticipantStatus previous)
        {
            if (current == ParticipantStatus.Guest)
            {
                _subscribe.gameObject.SetActive(true);
                _unsubscribe.gameObject.SetActive(false);
                _play.gameObject.SetActive(false);
                _matchResultsTable.ClearMainPlayerResults();
            }
            else
            {
                _subscribe.gameObject.SetActive(false);
                _unsubscribe.gameObject.SetActive(true);
                _play.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Fills the owner row only when the status is exactly SignedOn and the list is non-empty.
        /// Every other case hides the row and clears the owner's match results.
        /// </summary>
        private void SetMainPlayerItem()
        {
            if (_tournamentHeaderModel == null 
                || _tournamentHeaderModel.ParticipantStatus == null 
                || _tournamentHeaderModel.ParticipantStatus.Value != ParticipantStatus.SignedOn
                || _participantModels.Count == 0)
            {
                _mainPlayerItem.Disable();
                _matchResultsTable.ClearMainPlayerResults();
                return;
            }
            
            try
            {
                ParticipantModel mainParticipantModel = null;
                var mainNumber = 0;
                // Scans the whole list without stopping, so if several entries share the owner's
                // UID the last one wins. mainNumber is its one-based rank in the given order.
                for (var i = 0; i < _participantModels.Count; i++)
                {
                    if (_participantModels[i].UID == _ownerUserID)
                    {
                        mainParticipantModel = _participantModels[i];
                        mainNumber = i + 1;
                    }
                }
                
                // If the owner is not in the list, it returns without changing the pinned row or
                // the match table.
                if (mainParticipantModel == null)
                {
                    return;
                }

                _mainPlayerItem.Initialize(mainNumber, mainParticipantModel);
                _matchResultsTable.SetMainPlayerModels(mainParticipantModel);
            }
            catch (Exception e)
            {
                ValravioLogger.Log(LogLevel.Error, "Class: 'SwissTable', Method: 'SetMainPlayerItem', Message: 'catch'");
                Console.WriteLine(e);
                throw;
            }
        }

        private void ShowFirstPage()
        {
            ShowGroupPlayers(0);
        }

        private void ShowPreviousPage()
        {
            ShowGroupPlayers(_indexDisplayedGroup - 1);
        }

        private void ShowNextPage()
        {
            ShowGroupPlayers(_indexDisplayedGroup + 1);
        }

        /// <summary>
        /// Finds the last page by integer division: 25 participants give 24/10 = 2, and 10 give
        /// 9/10 = 0. An empty list gives -1/10 = 0, because C# division truncates toward zero.
        /// </summary>
        private void ShowLastPage()
        {
            ShowGroupPlayers((_participantModels.Count - 1) / ContainerCapacity);
        }
    }
}
