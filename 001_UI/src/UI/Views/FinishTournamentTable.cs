/*
 * Builds a two-tab summary screen for a finished tournament. Initialize sets up the tab bar and
 * both content panels, registers the panels in tab order, shows tab 0 and then routes tab-bar
 * clicks to SelectTab. At any moment only the panel whose index matches the clicked tab stays
 * active. The click subscription lasts until OnDestroy.
 */
using System.Collections.Generic;
using DG.Tweening;
using UI.Components;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Views
{
    public class FinishTournamentTable : MonoBehaviour
    {
        [SerializeField] private TabBar _tabBar;
        [SerializeField] private GeneralInfo _generalInfo;
        [SerializeField] private AllTours _allTours;

        /// <summary>
        /// Position in this list is the tab index: 0 is general info and 1 is all tours. A second
        /// Initialize call would append both panels again and subscribe a second time.
        /// </summary>
        List<GameObject> _contents = new List<GameObject>();

        public void Initialize(in SwissTournamentLobby swissTournamentLobby)
        {
            _tabBar.Initialize();
            _generalInfo.Initialize(swissTournamentLobby);
            _allTours.Initialize(swissTournamentLobby);

            _contents.Add(_generalInfo.gameObject);
            _contents.Add(_allTours.gameObject);

            // The view and the tab bar are both set to 0 so that the highlighted tab and the
            // visible panel agree from the start.
            var index = 0;
            SelectTab(index);
            _tabBar.SelectTab(index);
            Subscribe();
        }

        private void SelectTab(int tabIndex)
        {
            for (int i = 0; i < _contents.Count; i++)
            {
                // An index outside the list hides every panel.
                _contents[i].gameObject.SetActive(i == tabIndex);
            }
        }

        private void Subscribe()
        {
            _tabBar.OnTabClick += SelectTab;
        }

        private void Unsubscribe()
        {
            _tabBar.OnTabClick -= SelectTab;
        }

        private void OnDestroy()
        {
            Unsubscribe();
        }
    }
}
