/*
 * Holds the all-tours tab content, which FinishTournamentTable shows or hides by tab.
 */
using UnityEngine;

namespace UI.Views
{
    public class AllTours : MonoBehaviour
    {
        public void Initialize(in SwissTournamentLobby swissTournamentLobby)
        {
        }
    }
}
