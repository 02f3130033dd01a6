/*
 * Model holding an observable created with a new SwissTournamentLobby, so its Value starts out
 * non-null.
 */
using UI.Data;
using UI.Views;

namespace UI
{
	public class SwissTournamentModelWrapper : IModel
	{
		public Observable<SwissTournamentLobby> SwissTournamentLobby;

		public SwissTournamentModelWrapper()
		{
			SwissTournamentLobby = new Observable<SwissTournamentLobby> { Value = new SwissTournamentLobby()};
		}
	}
}
