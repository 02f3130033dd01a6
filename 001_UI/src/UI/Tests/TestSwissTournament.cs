/*
 * Editor test harness that changes a Swiss-tournament lobby by hand, one inspector button at a
 * time. SetModels builds UIModels with the menu builder and takes out the
 * SwissTournamentModelWrapper and the UtilitiesModel. Either one is silently left unset if it is
 * missing. The buttons add or remove participants, add a tour column, set the last tour result,
 * and adjust points or tie-break for the participant picked by _participantIndex. Two buttons
 * replace the data with a finished or a brand-new tournament. Every edit goes through
 * SwissTournamentLobby.Value, so after NewTournament the buttons act on the new lobby.
 */
using System;
using System.Collections.Generic;
using NaughtyAttributes;
using UI.Data;
using UI.Views;
using UnityEngine;
using Utils;

namespace UI.Tests
{
    public class TestSwissTournament : MonoBehaviour
    {
        /// <summary>
        /// Zero-based index into Participants, used by ChangeResultParticipantsTour, AddPoints and
        /// ChangeTieBreak. It is not checked against the list's count.
        /// </summary>
        [SerializeField] private int _participantIndex;
        /// <summary>
        /// Added on each AddPoints press; a negative value subtracts.
        /// </summary>
        [SerializeField] private int _changesPoints;
        [SerializeField] private int _changesTieBreak;
        /// <summary>
        /// Written into the last tour entry of the selected participant.
        /// </summary>
        [SerializeField] private ParticipantTourResult _participantTourResult;
        private UIModels _uiModels;
        private SwissTournamentModelWrapper _swissTournamentModelWrapper;
        private UtilitiesModel _utilitiesModel;

        public void SetModels(List<IModel> models)
        {
            var builder = new MenuModelBuilder();
            foreach (var model in models)
            {
                builder.AddModel(model);
            }

            _uiModels = builder.Build();
            // Each model is looked up on its own, and a miss leaves its field unchanged with no
            // log, unlike the pop-up harness.
            if (_uiModels.TryGetModel<SwissTournamentModelWrapper>(out var swissTournamentModelWrapper))
            {
                _swissTournamentModelWrapper = swissTournamentModelWrapper;
            }
            if (_uiModels.TryGetModel<UtilitiesModel>(out var utilitiesModel))
            {
                _utilitiesModel = utilitiesModel;
            }
        }

        [Button]
        public void RefreshTableData()
        {
            _utilitiesModel.UpdateDataSwissTable();
        }
        
        [Button]
        public void AddNewParticipantsToTable()
        {
            var swissTournamentModelWrapper = _swissTournamentModelWrapper;
            // Nickname and UID come from the current count: with 3 participants, the new one is
            // "Index3" with UID "3". Rating, Points and TieBreak are assigned from ints, so those
            // members convert from int.
            var participant = new ParticipantModel()
            {
                Nickname = $"Index{swissTournamentModelWrapper.SwissTournamentLobby.Value.Participants.Count}",
                UID = $"{swissTournamentModelWrapper.SwissTournamentLobby.Value.Participants.Count}",
                Rating = 1200,
                Points = 0,
                TieBreak = 0,
                ParticipantTourResults = new ObservableList<Observable<ParticipantTourResult>>()
                {
                    new Observable<ParticipantTourResult>()
                    {
                        // Every new participant starts with one Absent tour entry.
                        Value = ParticipantTourResult.Absent
                    }
                }
            };

            // The first participant keeps that single entry, and later additions are padded to
            // match its tour count.
            if (swissTournamentModelWrapper.SwissTournamentLobby.Value.Participants.Count == 0)
            {
                swissTournamentModelWrapper.SwissTournamentLobby.Value.Participants.Add(participant);
                return;
            }
            // Despite its name, currentTour is the number of extra entries to add. If the first
            // participant has 4 entries, this gives 3, and 3 Absent entries are added on top of
            // the initial one, for 4 in total.
            var currentTour = swissTournamentModelWrapper.SwissTournamentLobby.Value.Participants[0].ParticipantTourResults.Count - 1;
            for (int i = 0; i < currentTour; i++)
            {
                // A plain enum value is added to a list of Observable entries, so the list
                // converts it.
                participant.ParticipantTourResults.Add(ParticipantTourResult.Absent);
            }
            
            swissTournamentModelWrapper.SwissTournamentLobby.Value.Participants.Add(participant);
        }
        
        [Button]
        public void RemoveLastParticipantsFromTable()
        {
            var swissTournamentModelWrapper = _swissTournamentModelWrapper;
            
            // Removes the most recently added participant, at index Count − 1.
            swissTournamentModelWrapper.SwissTournamentLobby.Value.Participants.RemoveAt(
                swissTournamentModelWrapper.SwissTournamentLobby.Value.Participants.Count-1);
        }

        [Button]
        public void AddNewTourEveryone()
        {
            var wrapper = _swissTournamentModelWrapper;

            // Every participant gets one InGame entry, so all tour lists grow by one together.
            var result = ParticipantTourResult.InGame;
                
            foreach (var participant in wrapper.SwissTournamentLobby.Value.Participants)
            {
                participant.ParticipantTourResults.Add(result);
            }
        }
        
        [Button]
        public void ChangeResultParticipantsTour()
        {
            var results = _swissTournamentModelWrapper.
                SwissTournamentLobby.Value.Participants[_participantIndex].ParticipantTourResults;

            // The latest tour is the last entry in the list.
            var index = results.Count - 1;
            
            // Sets Value on the existing observable instead of replacing the list item.
            results[index].Value = _participantTourResult;
        }
        
        [Button]
        public void AddPoints()
        {
            _swissTournamentModelWrapper.SwissTournamentLobby.Value.
                Participants[_participantIndex].Points.Value += _changesPoints;
        }
        
        /// <summary>
        /// The inspector shows the label "AddTieBreak" on this button.
        /// </summary>
        [Button("AddTieBreak")]
        public void ChangeTieBreak()
        {
            _swissTournamentModelWrapper.SwissTournamentLobby.Value.
                Participants[_participantIndex].TieBreak.Value += _changesTieBreak;
        }

        [Button]
        public void FinishTournament()
        {
            // Three fixed participants, each with one tour result: Win, Loose and LackOfOpponent.
            // Index1 leads with 100 points, while Index0 and Index2 tie on 80 and differ only by
            // tie-break, 10 versus 11.
            var participants = new List<ParticipantModel>()
            {
                new ParticipantModel()
                {
                    Nickname = $"Index{0}",
                    UID = "0000",
                    Rating = 1500,
                    Points = 80,
                    TieBreak = 10,
                    ParticipantTourResults = new ObservableList<Observable<ParticipantTourResult>>
                    {
                        ParticipantTourResult.Win
                    }
                },
                new ParticipantModel()
                {
                    Nickname = $"Index{1}",
                    UID = $"{1111}",
                    Rating = 1500,
                    Points = 100,
                    TieBreak = 10,
                    ParticipantTourResults = new ObservableList<Observable<ParticipantTourResult>>()
                    {
                        ParticipantTourResult.Loose
                    }
                },
                new ParticipantModel()
                {
                    Nickname = $"Index{2}",
                    UID = $"{2222}",
                    Rating = 1500,
                    Points = 80,
                    TieBreak = 11,
                    ParticipantTourResults = new ObservableList<Observable<ParticipantTourResult>>()
                    {
                        ParticipantTourResult.LackOfOpponent
                    }
                }
            };

            var wrapper = _swissTournamentModelWrapper;
            
            // The list is passed to the existing lobby, which is not replaced.
            wrapper.SwissTournamentLobby.Value.FinishTournament(participants);

            // Set after FinishTournament, so the status ends up as Guest whatever that call did to
            // it.
            wrapper.SwissTournamentLobby.Value.TournamentHeaderModel.ParticipantStatus.Value = 
                ParticipantStatus.Guest;
        }
        
        [Button]
        public void NewTournament()
        {
            // The same three nicknames and UIDs as in FinishTournament, but with empty tour lists,
            // and Index2 starts at 0 points.
            var participants = new List<ParticipantModel>()
            {
                new ParticipantModel()
                {
                    Nickname = $"Index{0}",
                    UID = "0000",
                    Rating = 1500,
                    Points = 80,
                    TieBreak = 10,
                    ParticipantTourResults = new ObservableList<Observable<ParticipantTourResult>>()
                },
                new ParticipantModel()
                {
                    Nickname = $"Index{1}",
                    UID = $"{1111}",
                    Rating = 1500,
                    Points = 100,
                    TieBreak = 10,
                    ParticipantTourResults = new()
                },
                new ParticipantModel()
                {
                    Nickname = $"Index{2}",
                    UID = $"{2222}",
                    Rating = 1500,
                    Points = 0,
                    TieBreak = 10,
                    ParticipantTourResults = new()
                }
            };
            
            // Replaces the whole lobby object through Value, so code that follows the wrapper
            // receives a new instance. The header's participant count comes from the list, here 3,
            // and its status is SignedOn, unlike the Guest status that FinishTournament sets.
            _swissTournamentModelWrapper.SwissTournamentLobby.Value = new SwissTournamentLobby
            {
                Id = $"{333}",
                Title = "Новый турнир 3",
                TotalTours = 5,
                CurrentTour = 0,
                MainTime = 60,
                AdditionalTime = 5,
                CurrentRoundsCount = 0,
                Participants = new ObservableList<ParticipantModel>(participants),
                OwnerUserID = null,
                TournamentHeaderModel = new TournamentHeaderModel
                {
                    Id = $"{333}",
                    Title = "Новый турнир 3",
                    TotalTours = 5,
                    PassedTours = 0,
                    Participants = participants.Count,
                    MainTime = 60,
                    AdditionalTime = 5,
                    StartDate = new DateTime(2023, 8, 21, 10, 0, 0),
                    ParticipantStatus = ParticipantStatus.SignedOn,
                    TimeBeforeGamesStart = 0,
                },
                TimeBeforeGamesStart = 0,
            };
        }
    }
}
