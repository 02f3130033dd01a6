/*
 * Passes a finished single-player room configuration to OnSinglePlayerClick listeners, and does
 * nothing when there are none.
 */
using System;
using UI.Data;

namespace UI.Views
{
    public class GameConfigurationModel : IModel
    {
        public event Action<SinglePlayerRoomModel> OnSinglePlayerClick;

        public void OnCreateSinglePlayerGame(SinglePlayerRoomModel singlePlayerRoomModel) =>
            OnSinglePlayerClick?.Invoke(singlePlayerRoomModel);
    }
}
