/*
 * Shows one tour result as a coloured character. The cell binds to an Observable result and
 * redraws whenever that value changes or the colour theme changes. Rebinding moves the
 * ValueChanged handler to the new observable, so a reused cell follows only its current result.
 */
using TMPro;
using UI.Data;
using UnityEngine;

namespace UI.Views
{
    public class ResultItem : MonoBehaviour
    {
        [SerializeField] private TMP_Text _text;

        /// <summary>
        /// This is the only observable whose ValueChanged this cell listens to.
        /// </summary>
        private Observable<ParticipantTourResult> _participantTourResult;

        public void Initialize(Observable<ParticipantTourResult> participantTourResult)
        {
            SetParticipantTourResult(participantTourResult);
            // Each call adds another theme subscription, while OnDestroy removes only one.
            ThemeData.OnColorThemeChange += SetColor;
            SetColor();
            SetValue();
        }

        public void SetParticipantTourResult(Observable<ParticipantTourResult> participantTourResult)
        {
            // A null argument keeps the previous binding and display.
            if (participantTourResult == null)
            {
                Debug.Log($"participantTourResult == null");
                return;
            }
            
            // The old handler is detached first so that a reused cell stops reacting to its former
            // result.
            if (_participantTourResult != null)
            {
                _participantTourResult.ValueChanged -= ChangeValue;
            }

            _participantTourResult = participantTourResult;
            _participantTourResult.ValueChanged += ChangeValue;
            SetColor();
            SetValue();
        }

        public void SetColor()
        {
            // This needs a bound result. Before any binding, the field is null, and this line
            // would throw.
            _text.color = _participantTourResult.Value.GetColor();
        }

        private void SetValue()
        {
            _text.text = _participantTourResult.Value.GetChar().ToString();
        }

        /// <summary>
        /// The event arguments are ignored. The current Value is read again instead.
        /// </summary>
        private void ChangeValue(ParticipantTourResult current, ParticipantTourResult previous)
        {
            SetColor();
            SetValue();
        }

        /// <summary>
        /// Unsubscribes from the theme and from the current result's ValueChanged.
        /// </summary>
        private void OnDestroy()
        {
            ThemeData.OnColorThemeChange -= SetColor;
            
            if (_participantTourResult != null)
            {
                _participantTourResult.ValueChanged -= ChangeValue;
            }
        }
    }
}
