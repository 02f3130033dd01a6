/*
 * Links the game configuration dialog to its model. Cancel hides the dialog. Create turns the
 * chosen times into a SinglePlayerRoomModel and hands it to the model. The constructor initializes
 * the view and subscribes, and Unsubscribe removes both handlers.
 */
using Classes;
using UI.Data;

namespace UI.Views
{
    public class GameConfigurationPresenter : IUnsubscribe
    {
        private readonly GameConfigurationModel _gameConfigurationModel;
        private readonly GameConfigurationView _gameConfigurationView;
        private readonly UIMenuPresenter _uiMenuPresenter;

        public GameConfigurationPresenter(
            UIMenuPresenterBase presenter, 
            GameConfigurationModel gameConfigurationModel, 
            GameConfigurationView gameConfigurationView)
        {
            // Any other presenter type logs an error and leaves the view uninitialized and
            // unsubscribed.
            if (presenter is UIMenuPresenter uiMenuPresenter == false)
            {
                ValravioLogger.Log(LogLevel.Error, "Class: 'GameConfigurationPresenter', Method: 'ctor', Message: 'presenter is not UIMenuPresenter'");
                return;
            }

            _uiMenuPresenter = uiMenuPresenter;
            _gameConfigurationModel = gameConfigurationModel;
            _gameConfigurationView = gameConfigurationView;

            gameConfigurationView.Initialize(gameConfigurationModel);
            Subscribe();
        }

        public void Unsubscribe()
        {
            _gameConfigurationView.OnCancelClick -= Cancel;
            _gameConfigurationView.OnCreateGameClick -= CreateGame;
        }

        private void Subscribe()
        {
            _gameConfigurationView.OnCancelClick += Cancel;
            _gameConfigurationView.OnCreateGameClick += CreateGame;
        }

        private void Cancel() =>
            _gameConfigurationView.Hide();

        private void CreateGame(int mainTime, int additionalTime)
        {
            // Main time arrives in minutes and is stored in seconds, and zero minutes turns on
            // infinity time mode. So 0+0 gives MainTime 0 with IsInfinityTimeMode true, while 5+3
            // gives MainTime 300 and AdditionalTime 3.
            var singlePlayerRoomModel = new SinglePlayerRoomModel
            {
                MainTime = mainTime * 60,
                AdditionalTime = additionalTime,
                GameType = GameType.Classic,
                IsInfinityTimeMode = mainTime == 0
            };

            _gameConfigurationModel.OnCreateSinglePlayerGame(singlePlayerRoomModel);
        }
    }
}
