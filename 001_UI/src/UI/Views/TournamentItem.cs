/*
 * One row of the tournament list, rendering a TournamentHeaderModel and reporting clicks by
 * tournament id. Initialize computes theme colors, renders the text, shows the subscribe or
 * unsubscribe button and then attaches to the theme event, both buttons and the model's
 * observables, so any change to passed tours, participants or status redraws the row. Hovering and
 * pressing tint the substrate unless the button is not interactable. The start or duration label
 * is refreshed only when the owner calls SetDuration. OnDestroy detaches everything that Subscribe
 * attached.
 */
using System;
using TMPro;
using UI.Components;
using UI.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.Views
{
    public class TournamentItem : MonoBehaviour,
        IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
    {
        [SerializeField] private Button _item;
        [SerializeField] private Image _substrate;
        
        [Space]
        [SerializeField] private TMP_Text _title;
        [SerializeField] private TMP_Text _tours;
        [SerializeField] private TMP_Text _participants;
        [SerializeField] private TMP_Text _time;
        [SerializeField] private TMP_Text _start;
        [SerializeField] private TMP_Text _date;

        [Space]
        [SerializeField] private AccentButton _subscribe;
        [SerializeField] private AlternativeButton _unsubscribe;
        
        private TournamentHeaderModel _tournamentHeaderModel;

        /// <summary>
        /// Accent color as six hex digits without '#', which the rich-text color tags need; it is
        /// refreshed by SetColor.
        /// </summary>
        private string _hexColor;
        
        /// <summary>
        /// Substrate colors cached from the Interactive theme group by SetColor, so the pointer
        /// handlers only assign them.
        /// </summary>
        private Color _default;
        private Color _highlighted;
        private Color _pressed;
        private Color _disable;
        
        public event Action<string> OnItemClick;
        public event Action<string> OnSubscribeClick;
        public event Action<string> OnUnsubscribeClick;
        
        public void Initialize(TournamentHeaderModel tournamentHeaderModel)
        {
            _tournamentHeaderModel = tournamentHeaderModel;

            // The lambda captures the model passed in here, so the click always reports that
            // model's Id.
            _item.onClick.AddListener(() => OnItemClick?.Invoke(tournamentHeaderModel.Id));
            
            // SetColor must come before any text is built because the labels embed _hexColor;
            // SetColor itself renders the data once.
            SetColor();
            SetData();
            // Passing the Observable relies on an implicit conversion to ParticipantStatus;
            // statuses other than Guest and SignedOn leave both buttons as they were.
            SetActiveButtonStatus(tournamentHeaderModel.ParticipantStatus);
            // Subscribing after the first render means the handlers only react to later changes.
            Subscribe();
        }

        /// <summary>
        /// Picks the label by comparing StartDate with the local clock: a future start gives a
        /// countdown or start time, and a past start gives the wait or elapsed time.
        /// </summary>
        public void SetDuration()
        {
            DateTime startDate = _tournamentHeaderModel.StartDate;
            string time = startDate > DateTime.Now ? GetTimeBeforeStart(startDate) : GetTimeAfterStart(startDate);
            _start.text = time;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            SetHighlightColors();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            SetDefaultColors();
        }

        /// <summary>
        /// No pointer-up handler exists, so the pressed tint stays until OnPointerExit restores the
        /// default color.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            SetClickColors();
        }

        /// <summary>
        /// Shared by PassedTours and Participants; it ignores both values and redraws all text from
        /// the model.
        /// </summary>
        private void UpdateValue(int current, int previous)
        {
            SetData();
        }

        private void UpdateParticipantStatus(ParticipantStatus current, ParticipantStatus previous)
        {
            SetActiveButtonStatus(current);
        }
        
        /// <summary>
        /// Only Guest and SignedOn switch the buttons; Guest shows subscribe only, and SignedOn
        /// shows unsubscribe only.
        /// </summary>
        private void SetActiveButtonStatus(ParticipantStatus participantStatus)
        {
            switch (participantStatus)
            {
                case Data.ParticipantStatus.Guest:
                    _subscribe.gameObject.SetActive(true);
                    _unsubscribe.gameObject.SetActive(false);
                    break;
                case Data.ParticipantStatus.SignedOn:
                    _subscribe.gameObject.SetActive(false);
                    _unsubscribe.gameObject.SetActive(true);
                    break;
            }
        }
        
        private void SubscribeClick()
        {
            OnSubscribeClick?.Invoke(_tournamentHeaderModel.Id);
        }
        
        private void UnsubscribeClick()
        {
            OnUnsubscribeClick?.Invoke(_tournamentHeaderModel.Id);
        }

        private void SetData()
        {
            _title.text = _tournamentHeaderModel.Title;
            
            SetTours();
            SetParticipants();

            // MainTime is integer-divided by 60, so 600 and 5 show as 10+5.
            _time.text = $"Время: <color=#{_hexColor}>{_tournamentHeaderModel.MainTime / 60}+{_tournamentHeaderModel.AdditionalTime}</color>";
            // The "d" specifier is the current culture's short date pattern.
            _date.text = $"<color=#{_hexColor}>{_tournamentHeaderModel.StartDate:d}</color>";
        }

        private void SetTours()
        {
            // A value over 999 is displayed as "999+", and each side of passed/total is capped on
            // its own.
            const int max = 999;
            string passedTours = _tournamentHeaderModel.PassedTours.Value.ToString();
            string totalTours = _tournamentHeaderModel.TotalTours.ToString();
            
            if (_tournamentHeaderModel.PassedTours.Value > max)
            {
                passedTours = $"{max}+";
            }

            if (_tournamentHeaderModel.TotalTours > max)
            {
                totalTours = $"{max}+";
            }
            
            _tours.text = $"Туров: <color=#{_hexColor}>{passedTours}/{totalTours}</color>";
        }

        private void SetParticipants()
        {
            const int max = 999;
            string tournamentHeaderModelParticipants = _tournamentHeaderModel.Participants.Value.ToString();
            if (_tournamentHeaderModel.Participants.Value > max)
            {
                tournamentHeaderModelParticipants = $"{max}+";
            }
            
            _participants.text = $"Участников: <color=#{_hexColor}>{tournamentHeaderModelParticipants}</color>";
        }
        
        /// <summary>
        /// Recomputes the hex accent and redraws the text, then reloads the four substrate colors
        /// and applies either default or disabled, depending on whether the button is currently
        /// interactable.
        /// </summary>
        private void SetColor()
        {
            var elementColor = ThemeData.GetElementColor(ColorsGroup.Text, 6);
            _hexColor = ColorUtility.ToHtmlStringRGB(elementColor);
            SetData();
            
            _default = ThemeData.GetElementColor(ColorsGroup.Interactive, (int)ButtonState.Default);
            _highlighted = ThemeData.GetElementColor(ColorsGroup.Interactive, (int)ButtonState.Highlighted);
            _pressed = ThemeData.GetElementColor(ColorsGroup.Interactive, (int)ButtonState.Click);
            // The Disabled index comes from a different enum than the three ButtonState indices
            // above; each is cast to int to pick the entry in the Interactive group.
            _disable = ThemeData.GetElementColor(ColorsGroup.Interactive, (int)ElementColorsInteractive.Disabled);

            if (_item.interactable)
            {
                SetDefaultColors();
            }
            else
            {
                SetDisableColors();
            }
        }

        private void Subscribe()
        {
            ThemeData.OnColorThemeChange += SetColor;
            _subscribe.OnButtonClick += SubscribeClick;
            _unsubscribe.OnButtonClick += UnsubscribeClick;
            _tournamentHeaderModel.PassedTours.ValueChanged += UpdateValue;
            _tournamentHeaderModel.Participants.ValueChanged += UpdateValue;
            _tournamentHeaderModel.ParticipantStatus.ValueChanged += UpdateParticipantStatus;
        }
        
        private void Unsubscribe()
        {
            ThemeData.OnColorThemeChange -= SetColor;
            _subscribe.OnButtonClick -= SubscribeClick;
            _unsubscribe.OnButtonClick -= UnsubscribeClick;

            // OnDestroy can run on an item whose Initialize never ran, leaving the model null; the
            // guard skips only the model detachments.
            if (_tournamentHeaderModel == null)
            {
                return;
            }
            
            _tournamentHeaderModel.PassedTours.ValueChanged -= UpdateValue;
            _tournamentHeaderModel.Participants.ValueChanged -= UpdateValue;
            _tournamentHeaderModel.ParticipantStatus.ValueChanged -= UpdateParticipantStatus;
        }
        
        /// <summary>
        /// These tint methods do nothing on a non-interactable button, so the disabled color set by
        /// SetColor is never overwritten by pointer events.
        /// </summary>
        private void SetDefaultColors()
        {
            if (!_item.interactable)
            {
                return;
            }
            
            _substrate.color = _default;
        }
        
        private void SetHighlightColors()
        {
            if (!_item.interactable)
            {
                return;
            }
            
            _substrate.color = _highlighted;
        }
        
        private void SetClickColors()
        {
            if (!_item.interactable)
            {
                return;
            }
            
            _substrate.color = _pressed;
        }
        
        private void SetDisableColors()
        {
            _substrate.color = _disable;
        }
        
        private void OnDestroy()
        {
            // RemoveAllListeners drops the click lambda added in Initialize, which has no named
            // handler to remove.
            _item.onClick.RemoveAllListeners();
            Unsubscribe();
        }

        /// <summary>
        /// More than one hour ahead shows the start clock time, for example 18:30; otherwise it
        /// shows a countdown, so 45 min 10 s before the start reads 45:10.
        /// </summary>
        private string GetTimeBeforeStart(DateTime startDate)
        {
            string text;
            TimeSpan timeDifference = _tournamentHeaderModel.StartDate.Subtract(DateTime.Now);

            if (timeDifference.TotalHours > 1)
            {
                text = $"Начало в: <color=#{_hexColor}>{startDate:HH:mm}</color>";
            }
            else
            {
                // 'mm':'ss' prints only the minutes and seconds components of the span.
                text =  $"До начала: <color=#{_hexColor}>{timeDifference:mm':'ss}</color>";
            }

            return text;
        }
        
        /// <summary>
        /// Example with TimeBeforeGamesStart 300 and a start at 10:00:00: at 10:02:00 the label is
        /// "Ожидание 03:00", at 10:20:15 it is "Длительность 20:15", and at 11:07:30 it is
        /// "Длительность 1:07:30".
        /// </summary>
        private string GetTimeAfterStart(DateTime startDate)
        {
            string text;
            DateTime endOfWait = startDate + TimeSpan.FromSeconds(_tournamentHeaderModel.TimeBeforeGamesStart);
            // This span is negative once the start has passed; custom TimeSpan formats print no
            // sign, so mm:ss shows the elapsed minutes and seconds as positive.
            TimeSpan timeSinceStart = startDate.Subtract(DateTime.Now);
            TimeSpan timeToStartAfterWait = endOfWait.Subtract(DateTime.Now);

            if (DateTime.Now > endOfWait)
            {
                if (Math.Abs(timeSinceStart.TotalHours) >= 1)
                {
                    // The hour count is added by hand because mm:ss holds only the minutes and
                    // seconds components; the hours are the truncated absolute total, so 25 h 3
                    // min shows 25:03:00.
                    var absSinceStartHour = Math.Abs((int)timeSinceStart.TotalHours);
                    text = $"Длительность: <color=#{_hexColor}>{absSinceStartHour}:{timeSinceStart:mm':'ss}</color>";
                }
                else
                {
                    text = $"Длительность: <color=#{_hexColor}>{timeSinceStart:mm':'ss}</color>";
                }
            }
            else
            {
                text = $"Ожидание: <color=#{_hexColor}>{timeToStartAfterWait:mm':'ss}</color>";
            }

            return text;
        }
    }
}
