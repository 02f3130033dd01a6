/*
 * Connects the end-game view to its model. The constructor stores both, hands the model to the
 * view, then subscribes. Minimize clicks go to the model's MinimizeClick and then hide the view,
 * while exit clicks go straight to the model's CloseClick. Unsubscribe removes exactly the
 * handlers that Subscribe added.
 */
namespace UI.Game
{
    public class EndGamePresenter : UI.Views.IUnsubscribe
    {
        private readonly UIGamePresenter _uiGamePresenter;
        private readonly EndGameModel _endGameModel;
        private readonly EndGameView _endGameView;

        public EndGamePresenter(UIGamePresenter uiGamePresenter, EndGameModel endGameModel, EndGameView endGameView)
        {
            _uiGamePresenter = uiGamePresenter;
            _endGameModel = endGameModel;
            _endGameView = endGameView;

            endGameView.Initialize(endGameModel);
            
            Subscribe();
        }

        public void Unsubscribe()
        {
            _endGameView.OnMinimizeClick -= Minimize;
            // Removes the same method-group delegate that Subscribe added; delegates with the same
            // target and method compare equal, so the removal matches.
            _endGameView.OnExitClick -= _endGameModel.CloseClick;
        }
        
        private void Subscribe()
        {
            _endGameView.OnMinimizeClick += Minimize;
            _endGameView.OnExitClick += _endGameModel.CloseClick;
        }

        /// <summary>
        /// The model event is raised before the view hides, so subscribers run while the view is
        /// still shown.
        /// </summary>
        private void Minimize()
        {
            _endGameModel.MinimizeClick();
            _endGameView.Hide();
        }
    }
}
