/*
 * Info-screen model: SendLog raises OnSendLogClick, and Message stays null until assigned.
 */
using System;

namespace UI
{
    public class InfoModel : IModel
    {
        public Observable<string> Message;
        
        public event Action OnSendLogClick;

        public void SendLog()
        {
            OnSendLogClick?.Invoke();
        }
    }
}
