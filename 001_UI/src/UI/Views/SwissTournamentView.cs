/*
 * Displays one Swiss tournament lobby in one of two layouts, ongoing or finished. The shared
 * participant table is moved between the two layouts by reparenting it. Table button clicks are
 * re-raised as outward events carrying the lobby Id. Lobby events switch the view to the finished
 * layout or change the break countdown state held in _breakTime and _isBreak. A coroutine started
 * in Initialize and Show reads that state once per second to rewrite the duration and break
 * labels. Hide stops that coroutine and calls ChangeView on the lobby. UpdateSwissTournamentModel
 * moves the lobby event handlers from the old lobby to the new one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Classes;
using TMPro;
using UI.Components;
using UI.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.Views
{
    public class SwissTournamentView : View
    {
        [SerializeField] [Header("Tournament system table")]
        private SwissTable _swissTable;
        [SerializeField] [Header("Ongoing tournament")]
        private GameObject _contentOngoingTournament;
        [SerializeField] private TableWindow _tableWindow;
        [SerializeField] private PlayerDataTable _playerDataTable;
        /// <summary>
        /// Parent the swiss table is moved under while the ongoing layout is shown;
        /// _playerDataParentWin plays the same role for the finished layout.
        /// </summary>
        [SerializeField] private Transform _playerDataParent;
        [SerializeField] [Header("Finished tournament")]
        private GameObject _contentFinishedTournament;
        [SerializeField] private FinishTableWindow _finishTableWindow;
        [SerializeField] private PlayerDataTable _playerDataTableWin;
        [SerializeField] private FinishTournamentTable _finishTournamentTable;
        [SerializeField] private Transform _playerDataParentWin;

        [Space] [SerializeField] private AlternativeButton _back;

        private SwissTournamentLobby _swissTournamentLobby;
        /// <summary>
        /// Handle of the per-second timer coroutine, kept so Hide can stop it.
        /// </summary>
        private Coroutine _coroutine;
        /// <summary>
        /// RGB hex string without '#', taken from the theme text colour and placed inside the
        /// rich-text color tags of every timer label; refreshed when the theme changes.
        /// </summary>
        private string _hexColor;
        /// <summary>
        /// Remaining break in seconds. Int32.MinValue means there is no break and is shown as "-";
        /// the field holds 0 until a lobby event sets it.
        /// </summary>
        private int _breakTime;
        /// <summary>
        /// Only while this is true does the per-second tick count _breakTime down; SetBreakTime
        /// shows a value without counting it down.
        /// </summary>
        private bool _isBreak;

        public event Action<string> OnSubscribeClick;
        public event Action<string> OnUnsubscribeClick;
        public event Action<string> OnPlayClick;
        public event Action<string> OnPauseClick;
        public event Action OnBackClick;

        /// <summary>
        /// On a model of the wrong type it logs and returns, leaving the view unbound. The lobby
        /// must be stored before Subscribe, because Subscribe skips the lobby events while
        /// _swissTournamentLobby is null.
        /// </summary>
        public override void Initialize(IModel model)
        {
            if (model is not SwissTournamentLobby swissModel)
            {
                ValravioLogger.Log(1, "Class: 'TournamentSelectionView', Method: 'Initialize', Message: 'model is not SwissTournamentLobby'");
                return;
            }

            _swissTournamentLobby = swissModel;
            _swissTable.Initialize(in swissModel);
            _swissTable.SetOwnerUserID(swissModel.OwnerUserID);
            _swissTable.SetTournamentHeaderModel(swissModel.TournamentHeaderModel);
            _tableWindow.Initialize(in swissModel);
            _playerDataTable.Initialize();

            // Always starts in the ongoing layout; the finished layout is reached only through the
            // lobby's OnFinishTournament event.
            StartTournament();
            Subscribe();

            _coroutine = StartCoroutine(CalculateTime());
            ThemeData.OnColorThemeChange += SetColor;
            SetColor();
        }

        /// <summary>
        /// Refreshes the title data and table colours for the current lobby and starts the
        /// per-second timer again.
        /// </summary>
        public override void Show()
        {
            base.Show();
            _tableWindow.SetData(in _swissTournamentLobby);
            _swissTable.SetColors();
            _coroutine = StartCoroutine(CalculateTime());
        }

        /// <summary>
        /// The stop is guarded because no coroutine handle exists if Initialize returned early.
        /// </summary>
        public override void Hide()
        {
            base.Hide();
            
            if (_coroutine != null)
                StopCoroutine(_coroutine);
            _swissTournamentLobby.ChangeView();
        }

        public void SetBackButtonInteractableTrue()
        {
            _back.SetInteractableStatus(true);
        }

        public void SetBackButtonInteractableFalse()
        {
            _back.SetInteractableStatus(false);
        }

        /// <summary>
        /// Unsubscribe runs while the field still points at the old lobby, so its events are
        /// detached before the new lobby is hooked up. StartTournament then returns the view to the
        /// ongoing layout, even if the finished layout was showing.
        /// </summary>
        public void UpdateSwissTournamentModel(SwissTournamentLobby swissTournamentLobby)
        {
            Unsubscribe();
            _swissTournamentLobby = swissTournamentLobby;
            Subscribe();
            _tableWindow.SetData(in _swissTournamentLobby);
            _swissTable.SetTournamentHeaderModel(swissTournamentLobby.TournamentHeaderModel);
            _swissTable.SetData(swissTournamentLobby.Participants.ToList());
            _swissTable.SetOwnerUserID(swissTournamentLobby.OwnerUserID);
            StartTournament();
        }

        /// <summary>
        /// A failure in SetData is logged and written to the console, then rethrown, so the caller
        /// still receives the exception.
        /// </summary>
        public void SetParticipantModels(List<ParticipantModel> participantModels)
        {
            try
            {
                _swissTable.SetData(participantModels);
            }
            catch (Exception e)
            {
                ValravioLogger.Log(1, "Class: 'TournamentSelectionView', Method: 'SetParticipantModels', Message: 'catch'");
                Console.WriteLine(e);
                throw;
            }
        }

        /// <summary>
        /// Same log-and-rethrow pattern as SetParticipantModels, around a title refresh from the
        /// stored lobby.
        /// </summary>
        public void UpdateTitleData()
        {
            try
            {
                _tableWindow.SetData(in _swissTournamentLobby);
            }
            catch (Exception e)
            {
                ValravioLogger.Log(1, "Class: 'TournamentSelectionView', Method: 'UpdateTitleData', Message: 'catch'");
                Console.WriteLine(e);
                throw;
            }
        }

        /// <summary>
        /// Table and back-button handlers are always detached; lobby handlers are detached only
        /// when a lobby is set.
        /// </summary>
        public override void Unsubscribe()
        {
            _back.OnButtonClick -= Back;

            _swissTable.OnItemClick -= ShowParticipant;
            _swissTable.OnPlayClick -= PlayClick;
            _swissTable.OnPauseClick -= PauseClick;
            _swissTable.OnSubscribeClick -= SubscribeClick;
            _swissTable.OnUnsubscribeClick -= UnsubscribeClick;

            if (_swissTournamentLobby == null)
            {
                ValravioLogger.Log(1, "Class: 'SwissTournamentView', Method: 'Unsubscribe', Message: '_swissTournamentLobby == null'");
                return;
            }

            _swissTournamentLobby.OnFinishTournament -= FinishTournament;
            _swissTournamentLobby.OnStartBreak -= StartBreakTime;
            _swissTournamentLobby.OnSetBreak -= SetBreakTime;
            _swissTournamentLobby.OnClearBreak -= ClearBreakTime;
        }

        /// <summary>
        /// Each call adds the handlers again, so it must be matched by Unsubscribe before any
        /// re-subscribe, as UpdateSwissTournamentModel does.
        /// </summary>
        protected override void Subscribe()
        {
            _back.OnButtonClick += Back;

            _swissTable.OnItemClick += ShowParticipant;
            _swissTable.OnPlayClick += PlayClick;
            _swissTable.OnPauseClick += PauseClick;
            _swissTable.OnSubscribeClick += SubscribeClick;
            _swissTable.OnUnsubscribeClick += UnsubscribeClick;

            if (_swissTournamentLobby == null)
            {
                ValravioLogger.Log(1, "Class: 'SwissTournamentView', Method: 'Subscribe', Message: '_swissTournamentLobby == null'");
                return;
            }

            _swissTournamentLobby.OnFinishTournament += FinishTournament;
            _swissTournamentLobby.OnStartBreak += StartBreakTime;
            _swissTournamentLobby.OnSetBreak += SetBreakTime;
            _swissTournamentLobby.OnClearBreak += ClearBreakTime;
        }

        /// <summary>
        /// The layout switch initializes the finish window with the stored lobby before the
        /// champions list from the event is passed to it.
        /// </summary>
        private void FinishTournament(List<ParticipantModel> participantModels)
        {
            FinishTournament();
            _finishTableWindow.SetChampions(participantModels);
        }

        /// <summary>
        /// A row click goes to the details table of whichever layout is active; each layout is
        /// checked separately.
        /// </summary>
        private void ShowParticipant(int number, ParticipantModel participantModel)
        {
            if (_contentOngoingTournament.activeSelf)
                _playerDataTable.SetParticipant(number, participantModel);
            
            if (_contentFinishedTournament.activeSelf)
                _playerDataTableWin.SetParticipant(number, participantModel);
        }

        private void Back()
        {
            OnBackClick?.Invoke();
        }

        /// <summary>
        /// The play button raises OnPlayClick.
        /// </summary>
        private void PlayClick()
        {
            OnPlayClick?.Invoke(_swissTournamentLobby.Id);
        }

        /// <summary>
        /// Like the other click handlers here, it forwards the current lobby's Id rather than
        /// anything from the table.
        /// </summary>
        private void PauseClick()
        {
            OnPauseClick?.Invoke(_swissTournamentLobby.Id);
        }

        private void SubscribeClick()
        {
            OnSubscribeClick?.Invoke(_swissTournamentLobby.Id);
        }

        private void UnsubscribeClick()
        {
            OnUnsubscribeClick?.Invoke(_swissTournamentLobby.Id);
        }

        /// <summary>
        /// Reparents the shared swiss table under the ongoing-layout parent and zeroes its local
        /// position so it sits at that parent's origin.
        /// </summary>
        private void StartTournament()
        {
            _contentOngoingTournament.SetActive(true);
            _contentFinishedTournament.SetActive(false);
            _swissTable.gameObject.transform.SetParent(_playerDataParent);
            _swissTable.gameObject.transform.localPosition = Vector3.zero;
        }

        /// <summary>
        /// Initializes the finish widgets from the stored lobby, moves the swiss table under the
        /// finished-layout parent and enables the back button.
        /// </summary>
        private void FinishTournament()
        {
            _contentOngoingTournament.SetActive(false);
            _contentFinishedTournament.SetActive(true);
            _finishTableWindow.Initialize(in _swissTournamentLobby);
            _playerDataTableWin.Initialize();
            _finishTournamentTable.Initialize(in _swissTournamentLobby);
            _swissTable.gameObject.transform.SetParent(_playerDataParentWin);
            _swissTable.gameObject.transform.localPosition = Vector3.zero;
            _back.SetInteractableStatus(true);
        }

        /// <summary>
        /// Refreshes both timer labels and then waits one second; the loop ends once IsActive is
        /// false.
        /// </summary>
        private IEnumerator CalculateTime()
        {
            while (IsActive)
            {
                SetDuration();
                SetBreak();
                yield return new WaitForSeconds(1f);
            }
        }

        /// <summary>
        /// Counts down only during an active break and only above zero, so the label stops at
        /// 00:00. The Int32.MinValue sentinel is never decremented. Example: StartBreakTime(90) is
        /// shown as "01:30" on the first tick and as "01:29" on the next.
        /// </summary>
        private void SetBreak()
        {
            if (_isBreak && _breakTime > 0)
                _breakTime--;

            string breakTime = GetBreakTime(_breakTime);
            _tableWindow.SetBreak(breakTime);
        }

        /// <summary>
        /// A lobby with an empty Id shows a fixed 00:00 duration. Otherwise the local start time
        /// picks between the countdown before the start and the text used after it.
        /// </summary>
        private void SetDuration()
        {
            string duration = $"Длительность: <color=#{_hexColor}>00:00</color>";

            if (_swissTournamentLobby.Id == string.Empty)
            {
                _tableWindow.SetDuration(duration);
                return;
            }

            DateTime startDate = _swissTournamentLobby.TournamentHeaderModel.StartDate;
            duration = startDate > DateTime.Now ? GetTimeBeforeStart(startDate) : GetTimeAfterStart(startDate);
            _tableWindow.SetDuration(duration);
        }

        /// <summary>
        /// Uses local DateTime.Now. A start more than one hour away shows the start clock time as
        /// HH:mm. Anything closer counts down as mm:ss, so 45 min 10 s left becomes "45:10".
        /// </summary>
        private string GetTimeBeforeStart(DateTime startDate)
        {
            string duration;
            TimeSpan timeBeforeStart = _swissTournamentLobby.TournamentHeaderModel.StartDate.Subtract(DateTime.Now);

            if (timeBeforeStart.TotalHours > 1)
            {
                duration = $"Начало в: <color=#{_hexColor}>{startDate:HH:mm}</color>";
            }
            else
            {
                duration = $"До начала: <color=#{_hexColor}>{timeBeforeStart:mm':'ss}</color>";
            }

            return duration;
        }

        /// <summary>
        /// The games begin TimeBeforeGamesStart seconds after startDate; until then the "waiting"
        /// label counts down to that moment. Afterwards the elapsed time is measured from
        /// startDate, not from the games start. The hour is prefixed separately because mm only
        /// holds the minute component: 1 h 05 min 30 s gives "1:05:30".
        /// </summary>
        private string GetTimeAfterStart(DateTime startDate)
        {
            string duration;
            DateTime startGames = startDate + TimeSpan.FromSeconds(_swissTournamentLobby.TimeBeforeGamesStart);
            TimeSpan timeAfterStart = DateTime.Now.Subtract(startDate);
            TimeSpan timeBeforeStartGames = startGames.Subtract(DateTime.Now);

            if (DateTime.Now > startGames && timeAfterStart.TotalHours >= 1)
            {
                int hour = (int)timeAfterStart.TotalHours;
                duration = $"Длительность: <color=#{_hexColor}>{hour}:{timeAfterStart:mm':'ss}</color>";
            }
            else if (DateTime.Now > startGames)
            {
                duration = $"Длительность: <color=#{_hexColor}>{timeAfterStart:mm':'ss}</color>";
            }
            else
            {
                duration = $"Ожидание: <color=#{_hexColor}>{timeBeforeStartGames:mm':'ss}</color>";
            }

            return duration;
        }

        /// <summary>
        /// The sentinel check reads the _breakTime field, which is the value passed in by SetBreak.
        /// mm:ss drops whole hours, so 125 seconds shows as "02:05".
        /// </summary>
        private string GetBreakTime(int breakTime)
        {
            string textBreakTime = string.Empty;
            TimeSpan timeBreak = TimeSpan.FromSeconds(breakTime);

            if (_breakTime == Int32.MinValue)
            {
                textBreakTime = $"Перерыв: <color=#{_hexColor}>-</color>";
            }
            else
            {
                textBreakTime = $"Перерыв: <color=#{_hexColor}>{timeBreak:mm':'ss}</color>";
            }

            return textBreakTime;
        }

        /// <summary>
        /// Text colour index 6 from the theme is converted to hex; the new colour appears in the
        /// labels on the next timer tick.
        /// </summary>
        private void SetColor()
        {
            Color color = ThemeData.GetElementColor(ColorsGroup.Text, 6);
            _hexColor = ColorUtility.ToHtmlStringRGB(color);
        }

        /// <summary>
        /// Sets the remaining seconds and starts the countdown.
        /// </summary>
        private void StartBreakTime(int breakTime)
        {
            _breakTime = breakTime;
            _isBreak = true;
        }

        /// <summary>
        /// Shows the given value but keeps it frozen, because _isBreak is false.
        /// </summary>
        private void SetBreakTime(int breakTime)
        {
            _isBreak = false;
            _breakTime = breakTime;
        }

        /// <summary>
        /// Stores the sentinel so the break label shows "-".
        /// </summary>
        private void ClearBreakTime()
        {
            _isBreak = false;
            _breakTime = Int32.MinValue;
        }
    }
}
