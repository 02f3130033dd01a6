/*
 * Connects a round-robin tournament view to its model under the menu presenter. The constructor
 * needs the concrete UIMenuPresenter; given any other type it logs and returns, storing nothing
 * and leaving the view uninitialized. Otherwise it stores the three references, runs Subscribe and
 * initializes the view with the model. Subscribe and Unsubscribe have empty bodies.
 */
using Classes;
using UI.Data;

namespace UI.Views
{
    public class CircularTournamentPresenter : IUnsubscribe
    {
        private readonly UIMenuPresenter _uiMenuPresenter;
        private readonly CircularTournamentModel _circularTournamentModel;
        private readonly CircularTournamentView _circularTournamentView;

        public CircularTournamentPresenter(UIMenuPresenterBase presenter, CircularTournamentModel circularTournamentModel,
            CircularTournamentView circularTournamentView)
        {
            if (presenter is not UIMenuPresenter uiMenuPresenter)
            {
                ValravioLogger.Log(1, $"Class: '{nameof(CircularTournamentPresenter)}', Method: 'ctor', Message: '{nameof(presenter)} is not {nameof(UIMenuPresenter)}'");
                return;
            }
            
            _uiMenuPresenter = uiMenuPresenter;
            _circularTournamentModel = circularTournamentModel;
            _circularTournamentView = circularTournamentView;
            Subscribe();

            // Subscription runs before the view is initialized, as in QuickGamePresenter.
            circularTournamentView.Initialize(circularTournamentModel);
        }

        public void Unsubscribe()
        {
        }

        private void Subscribe()
        {
        }
    }
}
