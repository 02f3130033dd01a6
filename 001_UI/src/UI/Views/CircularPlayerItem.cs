/*
 * A player row with a button and name, number, points and tie-break labels, whose OnItemClick
 * event carries a SwissPlayerModel. Initialize has no body. Disable turns the row into an empty
 * slot by blanking all four labels and making the button non-interactable.
 */
using System;
using TMPro;
using UI.Data;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Views
{
    public class CircularPlayerItem : MonoBehaviour
    {
        [SerializeField] private Button _item;
        
        [Header("Displayed data")]
        [SerializeField] private TMP_Text _name;
        [SerializeField] private TMP_Text _number;
        [SerializeField] private TMP_Text _points;
        [SerializeField] private TMP_Text _tieBreak;

        public event Action<SwissPlayerModel> OnItemClick;
        
        public void Initialize()
        {
        }

        public void Disable()
        {
            _number.text = string.Empty;
            _name.text = string.Empty;
            _points.text = string.Empty;
            _tieBreak.text = string.Empty;
            _item.interactable = false;
        }
    }
}
