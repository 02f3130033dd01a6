/*
 * Fills the end-of-tournament summary from a SwissTournamentLobby: title, tour count, time control
 * and elapsed duration, plus gold, silver and bronze cards for the top participants by points.
 * Every label embeds a themed accent colour as a rich-text tag, so the colour is computed before
 * any text is written. Each theme change recomputes the colour and rewrites the labels from the
 * stored lobby. SetChampions is called separately from Initialize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Classes;
using TMPro;
using UI.Data;
using UnityEngine;
using ChampionCard = UI.Components.ChampionCard;

namespace UI.Views
{
    public class FinishTableWindow : MonoBehaviour
    {
        [SerializeField] private TMP_Text _title;
        [SerializeField] private TMP_Text _tours;
        [SerializeField] private TMP_Text _time;
        [SerializeField] private TMP_Text _duration;
        
        [Space]
        [SerializeField] private ChampionCard _silver;
        [SerializeField] private ChampionCard _gold;
        [SerializeField] private ChampionCard _bronze;
        
        private SwissTournamentLobby _swissTournamentLobby;
        private string _hexColor;
        
        /// <summary>
        /// The lobby field must be set before SetColor, which rebuilds the texts from it. SetData
        /// then runs a second time with the same lobby.
        /// </summary>
        public void Initialize(in SwissTournamentLobby swissTournamentLobby)
        {
            _swissTournamentLobby = swissTournamentLobby;
            Data.ThemeData.OnColorThemeChange += SetColor;
            SetColor();
            SetData(swissTournamentLobby);
        }

        public void SetChampions(List<ParticipantModel> participantModels)
        {
            if (participantModels == null)
            {
                _bronze.gameObject.SetActive(false);
                _gold.gameObject.SetActive(false);
                _silver.gameObject.SetActive(false);
                ValravioLogger.Log(1, $"Class: '{nameof(FinishTableWindow)}', Method: '{nameof(SetChampions)}', Message: '{nameof(participantModels)} == null'");
                return;
            }
            
            // OrderByDescending is stable, so participants tied on points keep their input order
            // when medals are assigned.
            var sortedWithPoints = participantModels.OrderByDescending(item => item.Points.Value).ToList();
            
            for (int i = 0; i < sortedWithPoints.Count; i++)
            {
                if (i == 0)
                {
                    var gold = sortedWithPoints[i];
                    _gold.Initialize(gold);
                }
                
                if (i == 1)
                {
                    var silver = sortedWithPoints[i];
                    _silver.Initialize(silver);
                }
                
                if (i == 2)
                {
                    var bronze = sortedWithPoints[i];
                    _bronze.Initialize(bronze);
                }
            }

            // With exactly two participants the bronze card is hidden; with three or more, all
            // cards stay as they are.
            DisableExtraChampionCards(sortedWithPoints);
        }
        
        private void DisableExtraChampionCards(List<ParticipantModel> sortedWithPoints)
        {
            if (sortedWithPoints.Count >= 3)
            {
                return;
            }

            if (sortedWithPoints.Count == 2)
            {
                _bronze.gameObject.SetActive(false);
            }
        }
        
        private void SetData(SwissTournamentLobby swissTournamentLobby)
        {
            // Each label is optional; a missing reference just skips that line.
            if (_title != null)
            {
                _title.text = swissTournamentLobby.Title;
            }

            SetTours(swissTournamentLobby);

            if (_time != null)
            {
                // MainTime is divided by 60 before display; for example, MainTime 600 and
                // AdditionalTime 5 give 10+5.
                _time.text = $"Время: <color=#{_hexColor}>{swissTournamentLobby.MainTime / 60}+{swissTournamentLobby.AdditionalTime}</color>";
            }

            SetDuration(swissTournamentLobby.TournamentHeaderModel.StartDate);
        }

        private void SetDuration(DateTime startDate)
        {
            if (_duration == null)
            {
                return;
            }
            
            // Elapsed time is measured on the local clock.
            var timeSpan = DateTime.Now.Subtract(startDate);

            // From one hour up, the hours come from TotalHours, so days fold into the count. For
            // example, 1 h 5 m 9 s shows 1:05:09 and 26 h shows 26:mm:ss. Under an hour, 42 m 7 s
            // shows 42:07.
            if (timeSpan.TotalHours >= 1)
            {
                var hours = (int)timeSpan.TotalHours;
                _duration.text = $"Длительность: <color=#{_hexColor}>{hours}:{timeSpan:mm':'ss}</color>";
                return;
            }
            
            _duration.text = $"Длительность: <color=#{_hexColor}>{timeSpan:mm':'ss}</color>";
        }
        
        private void SetColor()
        {
            var color = Data.ThemeData.GetElementColor(Data.ColorsGroup.Text, 6);
            // ToHtmlStringRGB returns six hex digits without a leading '#', which is why the text
            // tags add it.
            _hexColor = ColorUtility.ToHtmlStringRGB(color);
            
            SetData(_swissTournamentLobby);
        }
        
        private void SetTours(SwissTournamentLobby swissTournamentLobby)
        {
            // Values above 999 are shown as 999+; for example, tour 1200 of 1500 displays
            // 999+/999+.
            var maxDisplayedTours = 999;
            var currentTours = swissTournamentLobby.CurrentTour.Value.ToString();
            var totalTours = swissTournamentLobby.TotalTours.ToString();
            
            if (swissTournamentLobby.CurrentTour.Value > maxDisplayedTours)
            {
                currentTours = $"{maxDisplayedTours}+";
            }
            
            if (swissTournamentLobby.TotalTours > maxDisplayedTours)
            {
                totalTours = $"{maxDisplayedTours}+";
            }
            
            if (_tours != null)
            {
                _tours.text = "Туров: <color=#" + _hexColor + ">" + currentTours + "/" + totalTours + "</color>";
            }
        }
    }
}
