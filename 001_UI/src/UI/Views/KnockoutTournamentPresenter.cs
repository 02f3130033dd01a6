/*
 * Connects a knockout tournament view to its model under the menu presenter. The constructor needs
 * the concrete UIMenuPresenter; given any other type it logs and returns, storing nothing and
 * leaving the view uninitialized. Otherwise it stores the references, hands the model to the view
 * and only then runs Subscribe. Subscribe and Unsubscribe have empty bodies.
 */
using Classes;
using UI.Data;

namespace UI.Views
{
    public class KnockoutTournamentPresenter : IUnsubscribe
    {
        private readonly UIMenuPresenter _uiMenuPresenter;
        private readonly KnockoutTournamentModel _knockoutTournamentModel;
        private readonly KnockoutTournamentView _knockoutTournamentView;

        public KnockoutTournamentPresenter(UIMenuPresenterBase presenter,
            KnockoutTournamentModel knockoutTournamentModel, KnockoutTournamentView knockoutTournamentView)
        {
            if (presenter is not UIMenuPresenter uiMenuPresenter)
            {
                ValravioLogger.Log(1, $"Class: '{nameof(KnockoutTournamentPresenter)}', Method: 'ctor', Message: '{nameof(presenter)} is not {nameof(UIMenuPresenter)}'");
                return;
            }
            
            _uiMenuPresenter = uiMenuPresenter;
            _knockoutTournamentModel = knockoutTournamentModel;
            _knockoutTournamentView = knockoutTournamentView;

            knockoutTournamentView.Initialize(knockoutTournamentModel);
            
            Subscribe();
        }

        public void Unsubscribe()
        {
        }

        private void Subscribe()
        {
        }
    }
}
