/*
 * Window that lists the tournaments of one system as TournamentItem copies and shows that system's
 * icon on both sides. Initialize stores the model, builds the list and sets the icons. Every
 * addition to or removal from the model's list destroys and recreates all items. Item events are
 * re-raised as the window's own events, which the presenter consumes. While the window is shown, a
 * coroutine refreshes each item's start or duration label once per fixed-update step, and Hide
 * stops it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UI.Data;
using Utils;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace UI.Views
{
    public class TournamentSelectionView : View
    {
        [Space]
        [SerializeField] private Image _systemIconLeft;
        [SerializeField] private Image _systemIconRight;
        
        [Space]
        [SerializeField] private TournamentItem _tournamentItem;
        [SerializeField] private Transform _tournamentItemsContent;
        
        [Space]
        [SerializeField] private Button _back;
        
        /// <summary>
        /// Rows currently instantiated; rebuilt in full by ShowTournamentsList.
        /// </summary>
        private List<TournamentItem> _tournamentItems = new List<TournamentItem>();

        private TournamentSelectionModel _tournamentSelectionModel;
        /// <summary>
        /// Handle of the refresh coroutine started in Show, kept so that Hide can stop it.
        /// </summary>
        private Coroutine _coroutine;

        public event Action<string> OnTournamentClick;
        public event Action<string> OnSubscribeClick;
        public event Action<string> OnUnsubscribeClick;
        public event Action OnBackClick;
        
        public override void Initialize(IModel model)
        {
            // The back listener is added before the model check, so the back button works even
            // when the model has the wrong type.
            _back.onClick.AddListener(() => OnBackClick?.Invoke());
            if (model is not TournamentSelectionModel tournamentSelectionModel)
            {
                Classes.ValravioLogger.Log(Classes.LogLevel.Error, "Class: 'TournamentSelectionView', Method: 'Initialize', Message: 'model is not TournamentSelectionModel'");
                return;
            }
            
            _tournamentSelectionModel = tournamentSelectionModel;
            ShowTournamentsList(tournamentSelectionModel.TournamentHeaderModels);
            SetSystemIcons(tournamentSelectionModel.TournamentSystem);
            Subscribe();
        }

        /// <summary>
        /// Requires a successful Initialize, because the model's TournamentSystem is read here.
        /// </summary>
        public override void Show()
        {
            base.Show();
            // The list can be opened for another system than the last time.
            SetSystemIcons(_tournamentSelectionModel.TournamentSystem);
            // Each Show starts a new refresh loop and stores only its handle.
            _coroutine = StartCoroutine(CheckTournamentStatus());
        }

        public override void Hide()
        {
            base.Hide();
            if (_coroutine != null)
            {
                StopCoroutine(_coroutine);
            }
        }

        /// <summary>
        /// Both list handlers ignore the event arguments and rebuild every row from the model's
        /// current contents.
        /// </summary>
        public void AddTournamentHeaderItem(ObservableList<TournamentHeaderModel> sender, ListChangedEventArgs<TournamentHeaderModel> e)
        {
            ShowTournamentsList(_tournamentSelectionModel.TournamentHeaderModels);
        }

        public void RemoveTournamentHeaderItem(ObservableList<TournamentHeaderModel> sender, ListChangedEventArgs<TournamentHeaderModel> e)
        {
            ShowTournamentsList(_tournamentSelectionModel.TournamentHeaderModels);
        }
        
        /// <summary>
        /// Only the back listeners are removed; item handlers go away with the rows, which detach
        /// themselves in their OnDestroy.
        /// </summary>
        public override void Unsubscribe()
        {
            _back.onClick.RemoveAllListeners();
        }
        
        /// <summary>
        /// Intentionally empty; no window-level subscriptions are made here.
        /// </summary>
        protected override void Subscribe()
        {
        }
        
        /// <summary>
        /// A system outside the three handled ones throws ArgumentOutOfRangeException before either
        /// icon changes.
        /// </summary>
        private void SetSystemIcons(TournamentSystem tournamentSystem)
        {
            Sprite sprite;

            switch (tournamentSystem)
            {
                case TournamentSystem.Swiss:
                    sprite = SpriteData.SwissSystem;
                    break;
                case TournamentSystem.Circular: 
                    sprite = SpriteData.CircularSystem;
                    break;
                case TournamentSystem.Knockout:
                    sprite = SpriteData.KnockoutSystem;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(tournamentSystem), tournamentSystem, null);
            }

            _systemIconLeft.sprite = sprite;
            _systemIconRight.sprite = sprite;
        }
        
        /// <summary>
        /// The old rows are cleared first, so a rebuild never duplicates entries; an empty model
        /// list leaves the content area empty.
        /// </summary>
        private void ShowTournamentsList(ObservableList<TournamentHeaderModel> tournamentModels)
        {
            ClearTournamentsList();
            
            foreach (var tournamentModel in tournamentModels)
            {
                // Each copy is parented to the content transform and activated before Initialize,
                // so it shows even if the template object is inactive.
                var item = Instantiate(_tournamentItem, Vector3.zero, Quaternion.identity, _tournamentItemsContent);
                item.gameObject.SetActive(true);
                item.Initialize(tournamentModel);
                // The row events are relayed through the window's own events, so the presenter
                // only needs to listen to the window.
                item.OnItemClick += ShowTournament;
                item.OnSubscribeClick += SubscribeTournament;
                item.OnUnsubscribeClick += UnsubscribeTournament;
                _tournamentItems.Add(item);
            }
        }
        
        /// <summary>
        /// Unity's Destroy takes effect at the end of the frame, while the list is emptied at once,
        /// so the new rows are tracked from this point on.
        /// </summary>
        private void ClearTournamentsList()
        {
            foreach (var tournamentItem in _tournamentItems)
            {
                Object.Destroy(tournamentItem.gameObject);
            }
            
            _tournamentItems.Clear();
        }
        
        private void ShowTournament(string id)
        {
            OnTournamentClick?.Invoke(id);
        }
        
        private void SubscribeTournament(string id)
        {
            OnSubscribeClick?.Invoke(id);
        }
        
        private void UnsubscribeTournament(string id)
        {
            OnUnsubscribeClick?.Invoke(id);
        }

        /// <summary>
        /// Runs while the base view reports itself active and waits for the next fixed update
        /// between passes, so labels such as countdowns stay current.
        /// </summary>
        private IEnumerator CheckTournamentStatus()
        {
            while (IsActive)
            {
                foreach (var tournamentItem in _tournamentItems)
                {
                    tournamentItem.SetDuration();
                }
                
                yield return new WaitForFixedUpdate();
            }
        }
    }
}
