/*
 * Holds the tournament system being browsed and its observable list of tournament headers.
 */
using UI.Data;
using Utils;

namespace UI.Views
{
    public class TournamentSelectionModel : IModel
    {
        public TournamentSystem TournamentSystem;
        public ObservableList<TournamentHeaderModel> TournamentHeaderModels;
    }
}
