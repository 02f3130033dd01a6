/*
 * Keeps one row of result cells for a participant. There is one ResultItem per entry in
 * ParticipantTourResults, and each cell is bound to that entry's Observable. SetParticipantModel
 * rebinds the existing cells by index, creates cells for any extra results, and then calls
 * ClearUnnecessaryResults to destroy cells beyond the result count. Each cell updates itself when
 * its observable or the theme changes.
 */
using System.Collections.Generic;
using UI.Data;
using UnityEngine;
using Utils;

namespace UI.Views
{
    public class MatchResultsItem : MonoBehaviour
    {
        [SerializeField] private ResultItem _resultItem;
        [SerializeField] private Transform _resultContent;

        private ParticipantTourResult _participantTourResult;
        private ParticipantModel _participantModel;
        /// <summary>
        /// Cell i always displays ParticipantTourResults[i].
        /// </summary>
        private List<ResultItem> _results = new List<ResultItem>();
        
        private Color _positive;
        private Color _neutral;
        private Color _negative;
        private Color _accent;

        public void SetParticipantModel(ParticipantModel participantModel)
        {
            // A null model leaves the current cells and model unchanged.
            if (participantModel == null)
            {
                Debug.Log($"Method: 'SetParticipantModel', Message: 'participantModel == null'");
                return;
            }

            _participantModel = participantModel;

            // Example: with 3 existing cells and 5 results, cells 0–2 are rebound and 2 new cells
            // are created. With 3 cells and 2 results, cells 0–1 are rebound and cell 2 is removed
            // afterwards.
            for (var i = 0; i < _participantModel.ParticipantTourResults.Count; i++)
            {
                if (i < _results.Count)
                {
                    _results[i].SetParticipantTourResult(_participantModel.ParticipantTourResults[i]);
                }

                if (i >= _results.Count)
                {
                    AddResult(_participantModel.ParticipantTourResults[i]);  
                }
            }

            ClearUnnecessaryResults();
        }

        public void AddResult(Observable<ParticipantTourResult> participantTourResult)
        {
            // The cell is cloned from the _resultItem template under _resultContent and explicitly
            // activated.
            var itemObject = Instantiate(_resultItem, Vector3.zero, Quaternion.identity, _resultContent);
            itemObject.gameObject.SetActive(true);
            // Initialize already binds the observable, so the next call unsubscribes and
            // resubscribes the same instance, which leaves a single handler.
            itemObject.Initialize(participantTourResult);
            itemObject.SetParticipantTourResult(participantTourResult);
            _results.Add(itemObject);
        }
        
        /// <summary>
        /// Destroys every cell and empties the list so that later indexes start at 0 again.
        /// </summary>
        public void ClearResults()
        {
            foreach (var result in _results)
            {
                Destroy(result.gameObject);
            }

            _results.Clear();
        }

        public void SetColors()
        {
            foreach (var result in _results)
            {
                result.SetColor();
            }
        }

        /// <summary>
        /// Builds a cell exactly the way AddResult does, but takes the item from a list-changed
        /// event, in the signature of an ObservableList handler.
        /// </summary>
        private void AddTourResult(ObservableList<Observable<ParticipantTourResult>> sender, ListChangedEventArgs<Observable<ParticipantTourResult>> e)
        {
            var itemObject = Instantiate(_resultItem, Vector3.zero, Quaternion.identity, _resultContent);
            itemObject.gameObject.SetActive(true);
            itemObject.Initialize(e.item);
            itemObject.SetParticipantTourResult(e.item);
            _results.Add(itemObject);
        }

        private void ClearUnnecessaryResults()
        {
            var indexsToRemove = new List<int>();
            
            // A participant with no results loses every cell.
            if (_participantModel.ParticipantTourResults.Count == 0)
            {
                ClearResults();
                return;
            }
            
            // Walks downward so the indexes are collected in descending order. RemoveAt then drops
            // higher indexes first without shifting the lower ones. Example: 5 cells and 3 results
            // collect 4 and then 3.
            for (int i = _results.Count - 1; i >= 0; i--)
            {
                if (i >= _participantModel.ParticipantTourResults.Count)
                {
                    Destroy(_results[i].gameObject);
                    indexsToRemove.Add(i);
                }
            }
            
            // When called from SetParticipantModel there is already a cell for every result, so
            // this condition never holds on that path.
            for (int i = 0; i < _participantModel.ParticipantTourResults.Count; i++)
            {
                if (i >= _results.Count)
                {
                    Destroy(_results[i].gameObject);
                    indexsToRemove.Add(i);
                }
            }

            for (var i = 0; i < indexsToRemove.Count; i++)
            {
                _results.RemoveAt(indexsToRemove[i]);
            }
        }
    }
}
