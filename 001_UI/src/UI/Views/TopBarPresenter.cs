/*
 * Connects the top bar view to the menu presenter and to its model. Tab and profile clicks open
 * menu screens through UIMenuPresenter, while the social and window buttons call the model. The
 * profile's observable avatar, nickname, rating and notification count push their changes into the
 * view. The constructor initializes the view before subscribing. Online status and screen mode are
 * pushed in from outside through the public setters.
 */
using Classes;
using UI.Data;

namespace UI.Views
{
    public class TopBarPresenter : IUnsubscribe
    {
        private readonly UIMenuPresenter _uiMenuPresenter;

        private readonly TopBarModel _topBarModel;
        private readonly TopBarView _topBarView;

        public TopBarPresenter(UIMenuPresenterBase presenter, TopBarModel topBarModel, TopBarView topBarView)
        {
            // If the presenter is not a UIMenuPresenter, the constructor logs and returns. The
            // fields stay null, the view is never initialized and nothing is subscribed.
            if (presenter is not UIMenuPresenter uiMenuPresenter)
            {
                ValravioLogger.Log(1, $"Class: '{nameof(TopBarPresenter)}', Method: 'ctor', Message: '{nameof(presenter)} is not {nameof(UIMenuPresenter)}'");
                return;
            }
            
            _uiMenuPresenter = uiMenuPresenter;
            
            _topBarModel = topBarModel;
            _topBarView = topBarView;
            
            _topBarView.Initialize(topBarModel);
            Subscribe();
        }

        public void SelectTab(TabType tabType)
        {
            _topBarView.SelectTab(tabType);
        }

        public void SetOnlineStatus(bool isOnline)
        {
            if (isOnline is true)
            {
                _topBarView.SetOnline();
                return;
            }
            _topBarView.SetOffline();
        }

        public void SetScreenConfiguration(ScreenConfiguration screenConfiguration)
        {
            // Windowed mode hides the minimize and close buttons; every other configuration shows
            // them.
            if (screenConfiguration == ScreenConfiguration.Windowed)
            {
                _topBarView.DisableWindowControlButtons();
                return;
            }
            _topBarView.EnableWindowControlButtons();
        }
        
        #region SubscribeManage
        
        public void Unsubscribe()
        {
            // Removing a delegate that a field-like event does not hold does nothing, so these
            // view-event removals tolerate a second call.
            _topBarView.OnGameClick -= _uiMenuPresenter.ShowCreateGame;
            _topBarView.OnTournamentClick -= _uiMenuPresenter.ShowSystemSelection;
            _topBarView.OnNewsClick -= _uiMenuPresenter.ShowNews;
            _topBarView.OnInfoClick -= _uiMenuPresenter.ShowInfo;
            _topBarView.OnSettingsClick -= _uiMenuPresenter.ShowSettings;
            _topBarView.OnProfileClick -= _uiMenuPresenter.ShowProfile;

            _topBarView.OnTelegramClick -= OpenTelegram;
            _topBarView.OnVkClick -= OpenVk;
            
            _topBarView.OnMinimizeClick -= MinimizeApp;
            _topBarView.OnCloseClick -= CloseApp;

            // This is the same guard as in Subscribe, so profile handlers are removed only when
            // they could have been added.
            if (_topBarModel == null || _topBarModel.ProfileModel == null)
            {
                ValravioLogger.Log(1, $"Class: '{nameof(TopBarPresenter)}', Method: '{nameof(Unsubscribe)}', Message: '{nameof(_topBarModel)} == null || _topBarModel.ProfileModel == null'");
                return;
            }
            
            _topBarModel.ProfileModel.Avatar.ValueChanged -= _topBarView.ChangeAvatar;
            _topBarModel.ProfileModel.Nickname.ValueChanged -= _topBarView.ChangeNickname;
            _topBarModel.ProfileModel.Rating.ValueChanged -= _topBarView.ChangeRating;
            _topBarModel.ProfileModel.NumberNotificationMessages.ValueChanged -= _topBarView.ChangeNumberNotificationMessages;
        }
        
        private void Subscribe()
        {
            // Menu navigation goes straight to UIMenuPresenter methods; the social and window
            // buttons go through private relays to the model.
            _topBarView.OnGameClick += _uiMenuPresenter.ShowCreateGame;
            _topBarView.OnTournamentClick += _uiMenuPresenter.ShowSystemSelection;
            _topBarView.OnNewsClick += _uiMenuPresenter.ShowNews;
            _topBarView.OnInfoClick += _uiMenuPresenter.ShowInfo;
            _topBarView.OnSettingsClick += _uiMenuPresenter.ShowSettings;
            _topBarView.OnProfileClick += _uiMenuPresenter.ShowProfile;

            _topBarView.OnTelegramClick += OpenTelegram;
            _topBarView.OnVkClick += OpenVk;
            
            _topBarView.OnMinimizeClick += MinimizeApp;
            _topBarView.OnCloseClick += CloseApp;

            // A missing model or profile is logged and only the profile bindings are skipped; the
            // click handlers above are already attached.
            if (_topBarModel == null || _topBarModel.ProfileModel == null)
            {
                ValravioLogger.Log(1, $"Class: '{nameof(TopBarPresenter)}', Method: '{nameof(Subscribe)}', Message: '{nameof(_topBarModel)} == null || _topBarModel.ProfileModel == null'");
                return;
            }
            
            // ValueChanged passes (current, previous); the view methods take that shape and use
            // the current value.
            _topBarModel.ProfileModel.Avatar.ValueChanged += _topBarView.ChangeAvatar;
            _topBarModel.ProfileModel.Nickname.ValueChanged += _topBarView.ChangeNickname;
            _topBarModel.ProfileModel.Rating.ValueChanged += _topBarView.ChangeRating;
            _topBarModel.ProfileModel.NumberNotificationMessages.ValueChanged += _topBarView.ChangeNumberNotificationMessages;
        }

        #endregion
        
        /// <summary>
        /// These relays run only after a click, so the model must be non-null by then.
        /// </summary>
        private void OpenTelegram()
        {
            _topBarModel.TelegramClick();
        }

        private void OpenVk()
        {
            _topBarModel.VkClick();
        }

        private void MinimizeApp()
        {
            _topBarModel.MinimizeClick();
        }
        
        private void CloseApp()
        {
            _topBarModel.CloseClick();
        }
    }
}
