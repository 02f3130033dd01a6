/*
 * Model for the top bar. It holds the profile model and turns four button actions into events, one
 * method per event, each a no-op without handlers. ProfileModel is not created here.
 */
using System;

namespace UI
{
    public class TopBarModel : IModel
    {
        public ProfileModel ProfileModel;
        public event Action OnTelegramClick;
        public event Action OnVkClick;
        public event Action OnMinimizeClick;
        public event Action OnCloseClick;

        public void TelegramClick()
        {
            OnTelegramClick?.Invoke();
        }

        public void VkClick()
        {
            OnVkClick?.Invoke();
        }
        
        public void MinimizeClick()
        {
            OnMinimizeClick?.Invoke();
        }
        
        public void CloseClick()
        {
            OnCloseClick?.Invoke();
        }
    }
}
