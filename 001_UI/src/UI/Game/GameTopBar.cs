/*
 * Top bar of the game screen. It relays the rules and controls buttons as events and fills two
 * PlayerScoreboardModern boards and the room ID from a GameModel. It then passes turn changes and
 * clock ticks to the matching board. Initialize wires the button listeners and OnDestroy removes
 * them.
 */
using System;
using TMPro;
using UI.Data;
using UI.Game;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Game
{
    public class GameTopBar : MonoBehaviour
    {
        [SerializeField] private Button _rules;
        [SerializeField] private Button _controls;
        [Space]
        [SerializeField] private PlayerScoreboardModern _mainPlayerScoreboardModern;
        [SerializeField] private PlayerScoreboardModern _opponentPlayerScoreboardModern;
        [Space]
        [SerializeField] private TMP_Text _id;

        public event Action OnRulesClick;
        public event Action OnControlsClick;

        public void Initialize()
        {
            _rules.onClick.AddListener(() =>
            {
                OnRulesClick?.Invoke();
            });
            
            _controls.onClick.AddListener(() =>
            {
                OnControlsClick?.Invoke();
            });
        }

        public void SetData(GameModel gameModel)
        {
            _mainPlayerScoreboardModern.Initialize(gameModel.MainPlayer);
            _opponentPlayerScoreboardModern.Initialize(gameModel.OpponentPlayer);
            SetID(gameModel.Room.ID);
            // Both boards start highlighted according to the team whose turn the room currently
            // holds.
            SetActivePlayer(gameModel.Room.WhoTurn.Value);
        }

        /// <summary>
        /// Both boards get the same team; each compares it with its own team, so only the board
        /// whose team matches is shown as active.
        /// </summary>
        public void SetActivePlayer(OwnerTeam team)
        {
            _mainPlayerScoreboardModern.SetTurnStatus(team);
            _opponentPlayerScoreboardModern.SetTurnStatus(team);
        }

        public void ChangeTimeMainPlayer(int current)
        {
            _mainPlayerScoreboardModern.SetTime(current);
        }
        
        public void ChangeTimeOpponent(int current)
        {
            _opponentPlayerScoreboardModern.SetTime(current);
        }
        
        /// <summary>
        /// A null ID leaves the text empty; otherwise it shows the number, e.g. 42 gives "42".
        /// </summary>
        private void SetID(int? roomID)
        {
            _id.text = string.Empty;
            if (roomID != null)
            {
                _id.text = roomID.ToString();
            }
        }

        private void OnDestroy()
        {
            // RemoveAllListeners drops every listener added in code on these buttons, not only the
            // ones added in Initialize.
            _rules.onClick.RemoveAllListeners();
            _controls.onClick.RemoveAllListeners();
        }
    }
}
