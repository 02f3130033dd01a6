/*
 * Connects a GameView to the menu: the constructor hooks the view's menu click straight to
 * UIMenuPresenter.LaunchUI, and the private counter methods pass viewer and notification counts on
 * to the view.
 */
using System;
using UI.Data;

namespace UI.Game
{
	public class GamePresenter
	{
		public Action OnLoadMenu;
		
		private UIMenuPresenter _uiMenuPresenter;
		private GameModel _gameModel;
		private GameView _gameView;
		
		public GamePresenter(UIMenuPresenter uiMenuPresenter, GameModel gameModel, GameView gameView)
		{
			_uiMenuPresenter = uiMenuPresenter;
			_gameModel = gameModel;
			_gameView = gameView;
			
			Subscribe();
		}

		private void Subscribe()
		{
			// Subscribing in the constructor means the link exists as soon as the presenter is
			// built.
			_gameView.OnMenuClick += _uiMenuPresenter.LaunchUI;
		}

		public void Unsubscribe()
		{

		}
		
		private void UpdateViewersCounter(int numberViewers)
		{
			_gameView.UpdateViewersCounter(numberViewers);
		}
		
		private void UpdateNotificationCounter(int numberNotifications)
		{
			_gameView.UpdateNotificationCounter(numberNotifications);
		}
	}
}
