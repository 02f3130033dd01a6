/*
 * End-of-match panel. Initialize subscribes the minimize and exit buttons and the theme event.
 * Then, when given an EndGameModel, it fills the title, the reason line and both player results.
 * Title and reason depend on MatchEndStatus and on whether the main player's team equals Winner.
 * Colors come from ThemeData and are reloaded on each theme change and each Show, and every reload
 * runs SetTitle again so the title color follows the theme. Minimize and exit clicks are raised
 * again as this view's own events.
 */
using System;
using UI.Components;
using UI.Data;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Game
{
    public class EndGameView : View
    {
        [SerializeField, Space] private TMPro.TMP_Text _title;
        [SerializeField] private TMPro.TMP_Text _reason;
        [Space, SerializeField] private PlayerResult _mainPlayerResult;
        [SerializeField] private PlayerResult _opponentPlayerResult;

        [Space, SerializeField] private UI.Components.AlternativeButton _minimize;
        [SerializeField] private UI.Components.AccentButton _exit;

        [Space, SerializeField] private EndGameAnimator _endGameAnimator;

        private EndGameModel _endGameModel;

        private Color _win;
        private Color _draw;
        private Color _lose;

        public event Action OnMinimizeClick;
        public event Action OnExitClick;

        public override void Initialize(IModel model)
        {
            // Subscribe runs before the model check, so the buttons and the theme handler are
            // attached even when the model is not an EndGameModel; in that case _endGameModel
            // stays null.
            Subscribe();
            
            if (!(model is EndGameModel endGameModel))
                return;

            _endGameModel = endGameModel;
            // SetColors has to run before SetTitle so the title gets theme colors; SetColors also
            // calls SetTitle itself.
            SetColors();
            SetTitle();
            SetReason();
            _mainPlayerResult.Initialize(endGameModel.MainPlayer);
            _opponentPlayerResult.Initialize(endGameModel.OpponentPlayer);
        }

        /// <summary>
        /// Colors are reloaded on every Show, before the animation starts.
        /// </summary>
        public override void Show()
        {
            base.Show();
            SetColors();
            _endGameAnimator.StartAnimation();
        }

        public override void Unsubscribe()
        {
            _minimize.OnButtonClick -= Minimize;
            _exit.OnButtonClick -= Exit;
            ThemeData.OnColorThemeChange -= SetColors;
        }

        protected override void Subscribe()
        {
            _minimize.OnButtonClick += Minimize;
            _exit.OnButtonClick += Exit;
            ThemeData.OnColorThemeChange += SetColors;
        }

        private void Minimize() => OnMinimizeClick?.Invoke();

        private void Exit() => OnExitClick?.Invoke();

        private void SetTitle()
        {
            // Stalemate and Draw share the draw title and color. Every other status is a win when
            // the main player's team equals Winner, and a loss otherwise.
            switch (_endGameModel.MatchEndStatus)
            {
                case MatchEndStatus.Stalemate:
                case MatchEndStatus.Draw:
                    _title.text = "НИЧЬЯ";
                    _title.color = _draw;
                    break;
                default:
                    if (_endGameModel.MainPlayer.OwnerTeam == _endGameModel.Winner)
                    {
                        _title.text = "ПОБЕДА";
                        _title.color = _win;
                    }
                    else
                    {
                        _title.text = "ПОРАЖЕНИЕ";
                        _title.color = _lose;
                    }

                    break;
            }
        }

        private void SetReason()
        {
            // The draw statuses use GetVictoryReason, which gives them the same text as
            // GetDefeatReason. Example: with Surrender and Winner equal to the main team, the
            // opponent-side line is shown; with any other Winner, the player's own surrender line
            // is shown.
            string reason
                = _endGameModel.MatchEndStatus is MatchEndStatus.Stalemate or MatchEndStatus.Draw
                    ? GetVictoryReason()
                    : _endGameModel.MainPlayer.OwnerTeam == _endGameModel.Winner
                        ? GetVictoryReason()
                        : GetDefeatReason();

            _reason.text = reason;
        }

        private string GetVictoryReason()
        {
            // A status without a case here throws ArgumentOutOfRangeException, and the exception
            // propagates out of Initialize through SetReason.
            return _endGameModel.MatchEndStatus switch
            {
                MatchEndStatus.Mate => "Вы поставили мат",
                MatchEndStatus.Time => "У соперника закончилось время",
                MatchEndStatus.Abandon => "Соперник покинул матч",
                MatchEndStatus.Surrender => "Соперник сдался",
                MatchEndStatus.Stalemate => "Пат",
                MatchEndStatus.Draw => "Стороны выбрали ничью",
                _ => throw new ArgumentOutOfRangeException()
            };
        }

        private string GetDefeatReason()
        {
            return _endGameModel.MatchEndStatus switch
            {
                MatchEndStatus.Mate => "Соперник поставил мат",
                MatchEndStatus.Time => "У вас закончилось время",
                MatchEndStatus.Abandon => "Вы покинули матч",
                MatchEndStatus.Surrender => "Вы сдались",
                MatchEndStatus.Stalemate => "Пат",
                MatchEndStatus.Draw => "Стороны выбрали ничью",
                _ => throw new ArgumentOutOfRangeException()
            };
        }

        /// <summary>
        /// Called from Initialize, from Show and on theme change. It runs SetTitle again because
        /// the title's color is copied into the text and does not follow these fields.
        /// </summary>
        private void SetColors()
        {
            _win = ThemeData.GetElementColor(ColorsGroup.Interactive, (short)ElementColorsInteractive.Attention);
            _draw = ThemeData.GetElementColor(ColorsGroup.Interactive, (short)ElementColorsInteractive.AccentLightness);
            _lose = ThemeData.GetElementColor(ColorsGroup.Interactive, (short)ElementColorsInteractive.Negative);
            SetTitle();
        }
    }
}
