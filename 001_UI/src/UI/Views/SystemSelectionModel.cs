/*
 * Holds one observable tournament count per system and raises a click event for each system when
 * the presenter calls the matching method.
 */
using System;

namespace UI.Views
{
    public class SystemSelectionModel : IModel
    {
        public Observable<int> NumberSwissTournaments;
        public Observable<int> NumberCircularTournaments;
        public Observable<int> NumberKnockoutTournaments;

        /// <summary>
        /// All three observables are created here, so subscribers can attach to them immediately
        /// after construction.
        /// </summary>
        public SystemSelectionModel()
        {
            NumberSwissTournaments = new Observable<int>();
            NumberCircularTournaments = new Observable<int>();
            NumberKnockoutTournaments = new Observable<int>();
        }
        
        public event Action OnSwissTournamentsClick;
        public event Action OnCircularTournamentsClick;
        public event Action OnKnockoutTournamentsClick;

        public void SwissTournamentsClick()
        {
            OnSwissTournamentsClick?.Invoke();
        }

        public void CircularTournamentsClick()
        {
            OnCircularTournamentsClick?.Invoke();
        }

        public void KnockoutTournamentsClick()
        {
            OnKnockoutTournamentsClick?.Invoke();
        }
    }
}
