/*
 * Shows one row of the player list: number, nickname, rating, points and tie-break. Initialize
 * fills the texts and makes a button click raise OnItemClick with the row's number and model.
 * Disable blanks every text and makes the button non-interactive. OnDestroy removes the click
 * listeners.
 */
using System;
using TMPro;
using UI.Data;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Views
{
    public class SwissPlayerItem : MonoBehaviour
    {
        public event Action<int, ParticipantModel> OnItemClick;

        [SerializeField] private Button _item;

        [Header("Displayed data"), SerializeField] private TMP_Text _number;
        [SerializeField] private TMP_Text _name;
        [SerializeField] private TMP_Text _rating;
        [SerializeField] private TMP_Text _points;
        [SerializeField] private TMP_Text _tieBreak;

        private ParticipantModel _participantModel;

        public void Initialize(int number, ParticipantModel participantModel)
        {
            _participantModel = participantModel;
            _item.interactable = true;
            // The lambda captures this call's number and model. Because each Initialize adds
            // another listener, a re-initialized item raises OnItemClick once for every call so
            // far.
            _item.onClick.AddListener(() => { OnItemClick?.Invoke(number, participantModel); });
            _number.text = number.ToString();
            // A null model throws here on its first use.
            _name.text = participantModel.Nickname;
            _rating.text = participantModel.Rating.ToString();
            _points.text = participantModel.Points.ToString();
            _tieBreak.text = participantModel.TieBreak.ToString();

            Subscribe();
        }

        private void Subscribe()
        {
        }

        private void Unsubscribe()
        {
        }

        /// <summary>
        /// Has the (current, previous) shape of a float change handler. It shows the new value
        /// only.
        /// </summary>
        private void SetPoints(float current, float previous)
        {
            _points.text = current.ToString();
        }

        private void SetTieBreak(float current, float previous)
        {
            _tieBreak.text = current.ToString();
        }

        public void Disable()
        {
            _number.text = string.Empty;
            _name.text = string.Empty;
            _rating.text = string.Empty;
            _points.text = string.Empty;
            _tieBreak.text = string.Empty;
            // The listeners stay attached, but a non-interactable Button does not raise onClick.
            _item.interactable = false;
        }

        private void OnDestroy()
        {
            // Removes the click lambdas added in Initialize.
            _item.onClick.RemoveAllListeners();
            Unsubscribe();
        }
    }
}
