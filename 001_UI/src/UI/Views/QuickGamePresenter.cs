/*
 * Runs the quick game search screen. It forwards the view's cancel button to the model, then hides
 * the view, and converts the main time before display. The constructor needs a UIMenuPresenter and
 * subscribes before initializing the view.
 */
using Classes;

namespace UI.Views
{
    public class QuickGamePresenter : IUnsubscribe
    {
        private readonly UIMenuPresenter _uiMenuPresenter;
        private readonly QuickGameModel _quickGameModel;
        private readonly QuickGameView _quickGameView;

        public QuickGamePresenter(UIMenuPresenterBase presenter, QuickGameModel quickGameModel, QuickGameView quickGameView)
        {
            if (presenter is not UIMenuPresenter uiMenuPresenter)
            {
                ValravioLogger.Log(LogLevel.Error,
                    "Class: 'QuickGamePresenter', Method: 'ctor', Message: 'presenter is not UIMenuPresenter'");
                return;
            }

            _uiMenuPresenter = uiMenuPresenter;

            _quickGameModel = quickGameModel;
            _quickGameView = quickGameView;

            Subscribe();
            quickGameView.Initialize(_quickGameModel);
        }

        public void SetTime(int mainTime, int additionalTime)
        {
            const int secondToMinuteMultiplier = 60;
            
            // Integer division turns seconds into whole minutes and drops the remainder: 300 and 5
            // show as 5+5, and 90 shows as 1. The additional time is passed on unchanged.
            mainTime /= secondToMinuteMultiplier;
            
            _quickGameView.SetTime(mainTime, additionalTime);
        }

        public void Unsubscribe()
        {
            _quickGameView.OnCancelClick -= CancelSearch;
        }

        private void Subscribe()
        {
            _quickGameView.OnCancelClick += CancelSearch;
        }

        private void CancelSearch()
        {
            _quickGameModel.CancelSearch();
            // Hiding the view also stops its waiting timer.
            _quickGameView.Hide();
        }
    }
}
