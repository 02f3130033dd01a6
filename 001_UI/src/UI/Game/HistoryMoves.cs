/*
 * Builds the move list shown in the history panel: each incoming move is turned into notation text
 * and written into a row, where one MoveItem row holds a white and a black move. Rows are created
 * and reused in strict alternation. The first call of each pair adds a numbered row and scrolls to
 * the bottom, and the second writes into that same row.
 */
using System.Collections.Generic;
using DG.Tweening;
using UI.Data;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Game
{
    public class HistoryMoves : MonoBehaviour
    {
        [SerializeField] private MoveItem _moveItem;
        [Space]
        [SerializeField] private ScrollRect _scrollView;
        [SerializeField] private Transform _moveContent;
        
        /// <summary>
        /// True when the next move opens a new row, and flips on every ChangeMoveHistory call.
        /// Initialize must set it before the first move; otherwise the first call indexes into an
        /// empty list.
        /// </summary>
        private bool _isNewTurn;
        private Tween _tween;
        private List<MoveItem> _moveItems = new List<MoveItem>();

        public void Initialize ()
        {
            _isNewTurn = true;
        }
        
        public void ChangeMoveHistory(HistoryMoveInfo historyMoveInfo)
        {
            MoveItem moveItem = GetMoveItem();
            SetMoveInfo(historyMoveInfo, moveItem);
        }
        
        /// <summary>
        /// Example: a partial move from a cell rendered as A1 with FromCount 2 to B1 yields
        /// "A1(2)-B1". The castling flags are checked before the tower flag, so they take
        /// precedence.
        /// </summary>
        private static void SetMoveInfo(HistoryMoveInfo historyMoveInfo, MoveItem moveItem)
        {
            string moveNotation = string.Empty;
            
            if (historyMoveInfo.IsShortCastling)
            {
                moveNotation = "0-0";
            } 
            else if (historyMoveInfo.IsLongCastling)
            {
                moveNotation = "0-0-0";
            } 
            else if (historyMoveInfo.IsFullTowerMoving)
            {
                moveNotation = $"{historyMoveInfo.FromCell}-{historyMoveInfo.ToCell}";
            }
            else
            {
                moveNotation = $"{historyMoveInfo.FromCell}({historyMoveInfo.FromCount})-{historyMoveInfo.ToCell}";
            }
            
            // The column follows Team, not the row alternation; a team other than White or Black
            // builds the text but writes nothing.
            if (historyMoveInfo.Team == OwnerTeam.White)
            {
                moveItem.SetWhiteMove(moveNotation);
            }
            
            if (historyMoveInfo.Team == OwnerTeam.Black)
            {
                moveItem.SettBlackMove(moveNotation);
            }
        }

        private MoveItem GetMoveItem()
        {
            MoveItem moveItem;
            if (_isNewTurn)
            {
                _isNewTurn = false;
                
                // Row numbers start at 1 and count existing rows, e.g. with 3 rows the next one is
                // 4.
                var moveNumber = _moveItems.Count + 1;
                moveItem = Instantiate(_moveItem, Vector3.zero, Quaternion.identity, _moveContent);
                moveItem.Initialize(moveNumber);
                _moveItems.Add(moveItem);

                KillTween();
                // Vertical normalized position 0 is the bottom of the ScrollRect, so the list
                // scrolls to the new row over 0.5 s.
                _tween = _scrollView.DOVerticalNormalizedPos(0f, 0.5f);
            }
            else
            {
                _isNewTurn = true;
                
                // The second call of a pair writes into the row the first call created.
                var lastIndex = _moveItems.Count - 1;
                moveItem = _moveItems[lastIndex];
            }

            return moveItem;
        }
        
        private void KillTween()
        {
            if (_tween != null)
            {
                _tween.Kill();
            }
        }

        private void OnDestroy()
        {
            KillTween();
        }
    }
}
