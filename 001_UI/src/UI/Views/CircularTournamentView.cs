/*
 * Round-robin tournament screen. Initialize does nothing unless given a CircularTournamentModel;
 * with one, it initializes the table and makes the back button raise OnBackClick.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Views
{
    public class CircularTournamentView : View
    {
        public event Action OnBackClick;
        
        [SerializeField, Space] private CircularTable _circularTable;
        
        [SerializeField]
        private PlayerDataTable _playerDataTable;

        [SerializeField] private Button _back;

        public override void Initialize(IModel model)
        {
            if (model is not CircularTournamentModel)
            {
                return;
            }
        
            _circularTable.Initialize();
        
            // Each Initialize call adds this listener again, so a second call raises OnBackClick
            // twice per click.
            _back.onClick.AddListener(OnBack);
        }
        
        public override void Unsubscribe()
        {
        }

        protected override void Subscribe()
        {
        }
        
        private void OnBack()
        {
            OnBackClick?.Invoke();
        }
    }
}
