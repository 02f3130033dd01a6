/*
 * Routes the info screen's actions to InfoModel. A message written for the developers goes into
 * the model's Message observable, and a send-log request calls the model's SendLog. The
 * constructor initializes the view and subscribes, and Unsubscribe removes both handlers.
 */
using Classes;

namespace UI.Views
{
    public class InfoPresenter : IUnsubscribe
    {
        private UIMenuPresenter _uiMenuPresenter;
        private InfoModel _infoModel;
        private InfoView _infoView;

        public InfoPresenter(UIMenuPresenterBase presenter, InfoModel infoModel, InfoView infoView)
        {
            // Any other presenter type is logged, and this presenter stays unsubscribed.
            if (presenter is UIMenuPresenter uiMenuPresenter == false)
            {
                ValravioLogger.Log(LogLevel.Error, "Class: 'InfoPresenter', Method: 'ctor', Message: 'presenter is not UIMenuPresenter'");
                return;
            }

            _uiMenuPresenter = uiMenuPresenter;
            _infoModel = infoModel;
            _infoView = infoView;

            _infoView.Initialize(infoModel);
            Subscribe();
        }

        public void Unsubscribe()
        {
            _infoView.OnSendMessage -= SendMessageToDeveloper;
            _infoView.OnSendLog -= SendLog;
        }

        private void Subscribe()
        {
            _infoView.OnSendMessage += SendMessageToDeveloper;
            _infoView.OnSendLog += SendLog;
        }

        /// <summary>
        /// Only assigns Message.Value; whatever observes Message acts on the text.
        /// </summary>
        private void SendMessageToDeveloper(string message) =>
            _infoModel.Message.Value = message;

        private void SendLog() =>
            _infoModel.SendLog();
    }
}
