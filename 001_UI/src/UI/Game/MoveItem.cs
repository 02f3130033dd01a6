/*
 * One numbered row of the move history, with separate white and black move texts that HistoryMoves
 * fills one after the other.
 */
using TMPro;
using UnityEngine;

namespace UI.Game
{
    public class MoveItem : MonoBehaviour
    {
        [SerializeField] private TMP_Text _number;
        [SerializeField] private TMP_Text _whiteMove;
        [SerializeField] private TMP_Text _blackMove;

        /// <summary>
        /// Clears both move texts, so a newly created row starts with both columns blank.
        /// </summary>
        public void Initialize (int moveNumber)
        {
            _number.text = moveNumber.ToString();
            _whiteMove.text = string.Empty;
            _blackMove.text = string.Empty;
        }

        public void SetWhiteMove(string move)
        {
            _whiteMove.text = move;
        }
        
        public void SettBlackMove(string move)
        {
            _blackMove.text = move;
        }
    }
}
