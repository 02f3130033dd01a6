/*
 * Knockout tournament screen. Initialize does nothing unless given a KnockoutTournamentModel; with
 * one, it builds the bracket table and makes the back button raise OnBackClick.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Views
{
    public class KnockoutTournamentView : View
    {
        public event Action OnBackClick;
        
        [SerializeField, Space] private KnockoutTable _knockoutTable;
        
        [SerializeField]
        private PlayerDataTable _playerDataTable;

        [SerializeField] private Button _back;

        public override void Initialize(IModel model)
        {
            if (model is not KnockoutTournamentModel)
            {
                return;
            }
        
            _knockoutTable.Initialize();
        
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
