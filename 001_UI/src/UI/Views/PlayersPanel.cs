/*
 * Unity list of players built from PlayerItemModels by cloning a template PlayerItem under a
 * content transform. Initialize connects the search field to OnSearchChange and shows the friends
 * list. ShowSearchResults rebuilds the same list with search results and a different title. Each
 * rebuild first destroys the previous items and detaches their menu handlers, so only the latest
 * list is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

namespace UI.Views
{
    public class PlayersPanel : MonoBehaviour
    {
        public event Action<string> OnSearchChange;
        public event Action<string> OnFriendClick;
        public event Action<string> OnAddFriendClick;
        public event Action<string> OnSpectateMatchClick;
        public event Action<string> OnJoinMatchClick;
        public event Action<string> OnInviteMatchClick;
        public event Action<string> OnRemoveFriendClick;
        public event Action<string> OnReportClick;

        [SerializeField]
        private TMP_InputField _search;

        [SerializeField]
        private TMP_Text _title;

        [SerializeField]
        private TMP_Text _placeholder;

        [SerializeField, Space]
        private PlayerItem _playerItem;

        [SerializeField]
        private Transform _playersContent;
        /// <summary>
        /// Holds the clones currently shown, so the next rebuild can detach and destroy them.
        /// </summary>
        private List<PlayerItem> _players = new List<PlayerItem>();

        public void Initialize(List<PlayerItemModel> playerItemModels)
        {
            var items = playerItemModels.ToList();

            // Every text change in the search field is reported as-is through OnSearchChange.
            _search.onValueChanged.AddListener((string value) => OnSearchChange?.Invoke(value));
            _title.text = "Ваши друзья";
            CreatePlayersList(playerItemModels);
        }

        public void ShowSearchResults(List<PlayerItemModel> playerItemModels)
        {
            _title.text = "Поиск друзей";
            CreatePlayersList(playerItemModels);
        }

        private void CreatePlayersList(List<PlayerItemModel> playerItemModels)
        {
            ClearPlayersList();
            foreach (PlayerItemModel playerItemModel in playerItemModels)
            {
                // The clone is activated explicitly, so the template may be kept inactive.
                var player = Instantiate(_playerItem, Vector3.zero, Quaternion.identity, _playersContent);
                player.gameObject.SetActive(true);
                player.Initialize(playerItemModel);
                player.OnMenuClick += OpenFriendMenu;
                _players.Add(player);
            }
        }

        private void ClearPlayersList()
        {
            foreach (PlayerItem player in _players)
            {
                player.OnMenuClick -= OpenFriendMenu;
                // Unity destroys the object at the end of the frame, and the list is cleared right
                // after, so old items are not touched again here.
                Destroy(player.gameObject);
            }

            _players.Clear();
        }

        private void OpenFriendMenu()
        {
            
        }
    }
}
