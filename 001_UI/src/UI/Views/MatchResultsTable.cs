/*
 * Lays out a grid of MatchResultsItem rows taken from the inspector list _matchResults. The last
 * row is reserved for the main player, and the rows before it take participants by index. After
 * each update, any running scroll tween is killed, the layout is rebuilt, and the scroll view
 * animates to its right edge over 0.5 seconds. The participant list and the main player are also
 * stored on the component.
 */
using System.Collections.Generic;
using DG.Tweening;
using UI.Data;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace UI.Views
{
    public class MatchResultsTable : MonoBehaviour
    {
        [Space]
        [SerializeField] private MatchResultsItem _matchResultsItem;

        [SerializeField] private RectTransform _scrollView;
        [SerializeField] private ScrollRect _scrollRect;
        [SerializeField] private VerticalLayoutGroup _verticalLayoutGroup;
        [SerializeField] private Transform _matchResultsContent;

        /// <summary>
        /// The rows come from the scene and are assigned in the inspector. The last entry is the
        /// main player's row.
        /// </summary>
        [SerializeField] private List<MatchResultsItem> _matchResults = new List<MatchResultsItem>();

        private List<ParticipantModel> _participantModels;
        private ParticipantModel _mainPlayer;
        private List<MatchResultsItem> _matchResultsItems = new List<MatchResultsItem>();
        private Tween _tween;
        private string _ownerUserID;

        public void Initialize()
        {
        }

        public void SetParticipantModels(List<ParticipantModel> participantModels)
        {
            if (participantModels == null)
            {
                Debug.Log($"Method: 'SetParticipantModels', Message: 'participantModels == null'");
                return;
            }
            
            // Rows without a participant are cleared, except the main-player row. Example: with 11
            // rows and 4 participants, rows 4–9 are cleared and row 10 is kept.
            for (int i = 0; i < _matchResults.Count; i++)
            {
                if (i >= participantModels.Count && i != _matchResults.Count - 1)
                {
                    _matchResults[i].ClearResults();
                }
            }

            // Participants beyond the row count are only logged here. The i < Count check below
            // skips them.
            if (participantModels.Count > _matchResults.Count)
            {
                Debug.LogError(("participantModels.Count > _matchResults.Count"));
            }

            for (int i = 0; i < participantModels.Count; i++)
            {
                if (i < _matchResults.Count)
                {
                    _matchResults[i].SetParticipantModel(participantModels[i]);
                }
            }
            
            _participantModels = participantModels;
            KillTween();
            // Forcing the rebuild first lets the scroll rect see the new content width before the
            // scroll position is animated.
            LayoutRebuilder.ForceRebuildLayoutImmediate(_scrollView);
            // This is a DOTween call: it moves the horizontal normalized position to 1, the
            // rightmost end, over 0.5 seconds. Newly added result cells sit at the end of each
            // row.
            _tween = _scrollRect.DOHorizontalNormalizedPos(1, 0.5f);
        }
        
        public void SetMainPlayerModels(ParticipantModel participantModel)
        {
            if (participantModel == null)
            {
                Debug.Log($"Method: 'SetMainPlayerModels', Message = 'participantModel == null'");
                return;
            }

            // This needs at least one row, because an empty list makes last -1 and the indexer
            // throws.
            var last = _matchResults.Count - 1;
            _matchResults[last].SetParticipantModel(participantModel);
            _mainPlayer = participantModel;
            KillTween();
            LayoutRebuilder.ForceRebuildLayoutImmediate(_scrollView);
            _tween = _scrollRect.DOHorizontalNormalizedPos(1, 0.5f);
        }

        public void ClearMainPlayerResults()
        {
            // Clears only when there are exactly 11 rows. In that case the main player's row is
            // index 10.
            var needResults = 11;
            if (_matchResults.Count == needResults)
            {
                var last = needResults - 1;
                _matchResults[last].ClearResults();
            }
        }

        public void SetColors()
        {
            foreach (var result in _matchResults)
            {
                result.SetColors();
            }
        }

        private void Subscribe()
        {
        }

        private void AddResult(ObservableList<Observable<ParticipantTourResult>> sender,
            ListChangedEventArgs<Observable<ParticipantTourResult>> e)
        {
        }

        private void AddMainPlayerResult(ObservableList<Observable<ParticipantTourResult>> sender,
            ListChangedEventArgs<Observable<ParticipantTourResult>> e)
        {
        }

        private void Unsubscribe()
        {
        }

        private void OnDestroy()
        {
            KillTween();
        }

        private void KillTween()
        {
            if (_tween != null)
            {
                // Passing false stops the scroll where it is instead of jumping to the end value.
                _tween.Kill(false);
            }
        }

        public void SetOwnerUserID(string ownerUserID)
        {
            _ownerUserID = ownerUserID;
        }
    }
}
