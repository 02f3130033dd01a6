/*
 * Binds a popup's observable title and message to the view's setters, so a change to either in the
 * model is written straight to the view. The view is initialized with the model first, and the
 * button models reach the view only through that call. Subscribe and Unsubscribe run the same null
 * check; when the model or either observable is missing, they log instead of binding.
 */
using Classes;
using UI.Data;
using Utils;

namespace UI.Views
{
    public class PopUpPresenter : IUnsubscribe
    {
        public PopUpModel PopUpModel => _popUpModel;
        public PopUpView PopUpView => _popUpView;
        
        private readonly PopUpModel _popUpModel;
        private readonly PopUpView _popUpView;

        public PopUpPresenter(PopUpModel popUpModel, PopUpView popUpView)
        {
            _popUpModel = popUpModel;
            _popUpView = popUpView;
            
            popUpView.Initialize(popUpModel);

            Subscribe();
        }

        public void Unsubscribe()
        {
            if (_popUpModel == null 
                || _popUpModel.Title == null 
                || _popUpModel.Message == null)
            {
                string firstMessage = "_popUpModel == null ||  _popUpModel.Title == null || _popUpModel.Message == null";
                ValravioLogger.Log(LogLevel.Error,
                    $"Class: '{nameof(PopUpPresenter)}', Method: '{nameof(Unsubscribe)}', Message: '{firstMessage}'");
                return;
            }
            
            // Method-group delegates for the same instance and method compare equal, so these
            // remove the handlers added in Subscribe.
            _popUpModel.Title.ValueChanged -= _popUpView.SetTitle;
            _popUpModel.Message.ValueChanged -= _popUpView.SetMessage;
        }

        private void Subscribe()
        {
            if (_popUpModel == null 
                || _popUpModel.Title == null 
                || _popUpModel.Message == null)
            {
                string firstMessage = "_popUpModel == null ||  _popUpModel.Title == null || _popUpModel.Message == null";
                ValravioLogger.Log(LogLevel.Error,
                    $"Class: '{nameof(PopUpPresenter)}', Method: '{nameof(Subscribe)}', Message: '{firstMessage}'");
                return;
            }
            
            _popUpModel.Title.ValueChanged += _popUpView.SetTitle;
            _popUpModel.Message.ValueChanged += _popUpView.SetMessage;
        }
    }
}
