/*
 * Event hub for menu-wide actions. Each public method only raises its matching event, such as
 * closing the app, showing or closing a pop-up, opening the create-game or tournament screens, or
 * refreshing Swiss table data. A method does nothing when nobody listens. IsOnline is a shared
 * observable online flag, created here so it exists before any subscriber attaches.
 */
using System;

namespace UI.Views
{
    public class UtilitiesModel : IModel
    {
        public Observable<bool> IsOnline = new Observable<bool>();

        public event Action OnCloseAppClick;
        public event Action<PopUpModel> OnShowPopUp;
        public event Action<PopUpModel> OnClosePopUp;
        public event Action OnShowQuickGameWindow;
        public event Action OnOpenCreateGame;
        public event Action OnOpenTournament;
        public event Action OnCloseAllPopUp;
        public event Action OnUpdateDataSwissTable;

        public void CloseAppClick() =>
            OnCloseAppClick?.Invoke();

        public void ShowPopUp(PopUpModel popUpModel) =>
            OnShowPopUp?.Invoke(popUpModel);

        public void ClosePopUp(PopUpModel popUpModel) =>
            OnClosePopUp?.Invoke(popUpModel);

        public void OpenCreateGame() =>
            OnOpenCreateGame?.Invoke();

        public void OpenTournament() =>
            OnOpenTournament?.Invoke();

        public void ShowQuickGameWindow() =>
            OnShowQuickGameWindow?.Invoke();

        public void CloseAllPopUp() =>
            OnCloseAllPopUp?.Invoke();

        public void UpdateDataSwissTable() =>
            OnUpdateDataSwissTable?.Invoke();
    }
}
