/*
 * Top navigation bar with five tabs and a sliding selector, social buttons, a profile widget and
 * minimize/close window buttons. Clicks arrive through child component events and leave as the
 * view's own Action events, which TopBarPresenter turns into screen changes or model calls. The
 * presenter also pushes profile values back through the Change methods. Initialize prepares the
 * children, selects the game tab, plays the drop-in animation and subscribes; only then does it
 * need a TopBarModel for the profile widget. Unsubscribe removes the child handlers and stops the
 * animation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Classes;
using DG.Tweening;
using UI.Components;
using UnityEngine;

namespace UI.Views
{
    public class TopBarView : View
    {
        public event Action OnGameClick;
        public event Action OnTournamentClick;
        public event Action OnNewsClick;
        public event Action OnInfoClick;
        public event Action OnSettingsClick;
        public event Action OnProfileClick;

        public event Action OnTelegramClick;
        public event Action OnVkClick;

        public event Action OnMinimizeClick;
        public event Action OnCloseClick;

        /// <summary>
        /// Shared highlight moved under the selected tab; ShowProfile hides it and SelectTab shows
        /// it again.
        /// </summary>
        [SerializeField, Space] private TabSelector tabSelector;
        [SerializeField] private List<Tab> _tabs;

        [SerializeField, Space] private CustomColorIconButton _telegram;
        [SerializeField] private CustomColorIconButton _vk;

        [SerializeField]
        private ProfileWidget _profileWidget;

        [SerializeField] private IconButton _minimizeApp;
        [SerializeField] private IconButton _closeApp;

        /// <summary>
        /// Holds the appearance sequence so KillTween can stop it before a replay or on
        /// Unsubscribe.
        /// </summary>
        private Tween _tween;

        /// <summary>
        /// Initialize should run once, because each call adds the child handlers again and a second
        /// call would raise every click event twice.
        /// </summary>
        public override void Initialize(IModel model)
        {
            InitializeAll();
            
            SelectTab(TabType.Game);
            PlayAnimationPanelAppearance();
            Subscribe();

            // A wrong model type is logged after the rest of the bar is set up. Tabs and buttons
            // still work, but the profile widget stays uninitialized.
            if (model is not TopBarModel topBarModel)
            {
                ValravioLogger.Log(1, $"Class: '{nameof(TopBarView)}', Method: '{nameof(Initialize)}', Message: '{nameof(model)} is not {nameof(TopBarModel)} {nameof(topBarModel)}'");
                return;
            }
            _profileWidget.Initialize(topBarModel.ProfileModel);
        }

        public void SelectTab(TabType tabType)
        {
            UnselectAllTabs();

            if (!tabSelector.gameObject.activeSelf)
            {
                tabSelector.gameObject.SetActive(true);
            }
            
            // Only the first tab whose TabType matches is selected. If none matches, all tabs stay
            // unselected and the selector stays where it was.
            foreach (var tab in _tabs.Where(tab => tab.TabType == tabType))
            {
                tab.Select();
                tabSelector.MoveTo(tab.transform);
                break;
            }
        }

        /// <summary>
        /// The signature matches the model's ValueChanged (current, previous), and only current is
        /// used; the same holds for the other Change methods.
        /// </summary>
        public void ChangeAvatar(Sprite current, Sprite previous)
        {
            _profileWidget.SetAvatar(current);
        }

        public void ChangeRating(int? current, int? previous)
        {
            _profileWidget.SetRating(current);
        }

        public void ChangeNickname(string current, string previous)
        {
            _profileWidget.SetNickname(current);
        }

        public void ChangeNumberNotificationMessages(int? current, int? previous)
        {
            _profileWidget.SetNotificationIconState(current);
        }

        public void SetOnline()
        {
            _profileWidget.SetOnline();
        }

        public void SetOffline()
        {
            _profileWidget.SetOffline();
        }

        public void EnableWindowControlButtons()
        {
            _minimizeApp.gameObject.SetActive(true);
            _closeApp.gameObject.SetActive(true);
        }

        public void DisableWindowControlButtons()
        {
            _minimizeApp.gameObject.SetActive(false);
            _closeApp.gameObject.SetActive(false);
        }
        
        #region SubscribeManage
        
        public override void Unsubscribe()
        {
            foreach (var tab in _tabs)
            {
                tab.OnTabClick -= ShowTab;
            }
            
            if (_telegram != null)
            {
                _telegram.OnButtonClick -= OpenTelegram;
            }
            
            if (_telegram != null)
            {
                _vk.OnButtonClick -= OpenVk;
            }
            
            if (_telegram != null)
            {
                _profileWidget.OnProfileClick -= ShowProfile;
            }
            
            if (_telegram != null)
            {
                _minimizeApp.OnButtonClick -= MinimizeApp;
            }
            
            if (_telegram != null)
            {
                _closeApp.OnButtonClick -= CloseApp;
            }
            
            // The appearance sequence is stopped too, so a bar torn down mid-animation does not
            // keep tweening its children.
            KillTween();
        }

        protected override void Subscribe()
        {
            foreach (var tab in _tabs)
            {
                // Every tab routes its click through ShowTab with its own TabType.
                tab.OnTabClick += ShowTab;
            }
            
            if (_telegram != null)
            {
                _telegram.OnButtonClick += OpenTelegram;
            }
            
            if (_telegram != null)
            {
                _vk.OnButtonClick += OpenVk;
            }
            
            if (_telegram != null)
            {
                // Profile clicks come from the widget to ShowProfile, not through ShowTab, which
                // throws for TabType.Profile.
                _profileWidget.OnProfileClick += ShowProfile;
            }
            
            if (_telegram != null)
            {
                _minimizeApp.OnButtonClick += MinimizeApp;
            }
            
            if (_telegram != null)
            {
                _closeApp.OnButtonClick += CloseApp;
            }
        }
        
        #endregion
        
        private void ShowTab(TabType tabType)
        {
            // A tab count other than five is logged but not fatal; the click is still handled.
            if (_tabs.Count != 5)
            {
                ValravioLogger.Log(1, $"Class: '{nameof(TopBarView)}', Method: '{nameof(ShowTab)}', Message: '_tabs.Count == {_tabs.Count}'");
            }
            
            // The highlight moves before the event fires, so listeners that open screens see the
            // tab already selected.
            SelectTab(tabType);
            
            switch (tabType)
            {
                case TabType.Game:
                    OnGameClick?.Invoke();
                    break;
                case TabType.Tournament:
                    OnTournamentClick?.Invoke();
                    break;
                case TabType.News:
                    OnNewsClick?.Invoke();
                    break;
                case TabType.Info:
                    OnInfoClick?.Invoke();
                    break;
                case TabType.Settings:
                    OnSettingsClick?.Invoke();
                    break;
                // Profile and any unlisted value throw ArgumentOutOfRangeException, so a Tab
                // configured with one of those types throws on click.
                case TabType.Profile:
                default:
                    throw new ArgumentOutOfRangeException(nameof(tabType), tabType, null);
            }
        }

        private void UnselectAllTabs()
        {
            foreach (var tab in _tabs)
            {
                tab.Unselect();
            }
        }

        private void OpenVk()
        {
            OnVkClick?.Invoke();
        }

        private void OpenTelegram()
        {
            OnTelegramClick?.Invoke();
        }

        private void ShowProfile()
        {
            // Profile is not a tab: the selector is hidden and every tab unselected before
            // OnProfileClick fires.
            tabSelector.gameObject.SetActive(false);
            UnselectAllTabs();
            OnProfileClick?.Invoke();
        }
        
        private void MinimizeApp()
        {
            OnMinimizeClick?.Invoke();
        }

        private void CloseApp()
        {
            OnCloseClick?.Invoke();
        }
        
        private void PlayAnimationPanelAppearance()
        {
            var sequence = DOTween.Sequence();

            // Each element starts 350 local units above its resting y and slides back down in 0.1
            // s.
            const int moveValue = 350;

            // The order is tabs first, then telegram, vk, profile, minimize and close. With five
            // tabs that makes ten elements, so the sequence lasts about one second.
            var listObjectOnAnimation = _tabs.Select(tab => tab.gameObject).ToList();
            
            listObjectOnAnimation.Add(_telegram.gameObject);
            listObjectOnAnimation.Add(_vk.gameObject);
            listObjectOnAnimation.Add(_profileWidget.gameObject);
            listObjectOnAnimation.Add(_minimizeApp.gameObject);
            listObjectOnAnimation.Add(_closeApp.gameObject);
            
            // Stops any previous sequence before positions are changed; the new sequence has no
            // entries yet.
            KillTween();
            foreach (var item in listObjectOnAnimation)
            {
                var position = item.transform.localPosition;
                var startedPositionY = position.y;
                position.y += moveValue;
                item.transform.localPosition = position;
                // Append queues each move after the previous one, so the elements drop in one by
                // one. It returns the sequence itself, which is what _tween keeps.
                _tween = sequence.Append(item.transform.DOLocalMoveY(startedPositionY, 0.1f));
            }
            
            // Needs at least one tab; an empty list would throw here.
            tabSelector.MoveTo(_tabs[0].transform);
        }
        
        private void KillTween()
        {
            // Null until the first animation has run.
            if (_tween != null)
            {
                _tween.Kill();
            }
        }

        private void InitializeAll()
        {
            // Tabs are initialized before the count check, so a wrong count is only logged.
            foreach (var tab in _tabs)
            {
                tab.Initialize();
            }
            if (_tabs.Count != 5)
            {
                ValravioLogger.Log(1, $"Class: '{nameof(TopBarView)}', Method: '{nameof(InitializeAll)}', Message: '_tabs.Count != 5, _tabs.Count == {_tabs.Count}'");
            }
               
            // Missing button references are logged and skipped instead of throwing; the profile
            // widget is initialized later in Initialize with the model.
            if (_telegram != null)
            {
                _telegram.Initialize();
            }
            else
            {
                ValravioLogger.Log(1, $"Class: '{nameof(TopBarView)}', Method: '{nameof(InitializeAll)}', Message: '{nameof(_telegram)} == null'");
            }
            if (_vk != null)
            {
                _vk.Initialize();
            }
            else
            {
                ValravioLogger.Log(1, $"Class: '{nameof(TopBarView)}', Method: '{nameof(InitializeAll)}', Message: '{nameof(_vk)} == null'");
            }
            if (_minimizeApp != null)
            {
                _minimizeApp.Initialize();
            }
            else
            {
                ValravioLogger.Log(1, $"Class: '{nameof(TopBarView)}', Method: '{nameof(InitializeAll)}', Message: '{nameof(_minimizeApp)} == null'");
            }
            if (_closeApp != null)
            {
                _closeApp.Initialize();
            }
            else
            {
                ValravioLogger.Log(1, $"Class: '{nameof(TopBarView)}', Method: '{nameof(InitializeAll)}', Message: '{nameof(_closeApp)} == null'");
            }
        }
    }
}
