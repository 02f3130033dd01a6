/*
 * Serializable tournament participant with identity, rating, observable points and tie-break, and
 * an observable list of per-tour results.
 */
namespace UI.Data
{
    [System.Serializable]
    public class ParticipantModel
    {
        public string Nickname;
        public string UID;
        public int Rating;
        public Observable<float> Points;
        public Observable<float> TieBreak;
        public Utils.ObservableList<Observable<ParticipantTourResult>> ParticipantTourResults;
        /// <summary>
        /// Unwraps Points through a conversion on Observable to give a plain float for sorting and
        /// comparison.
        /// </summary>
        public float PointsToCompare { get { return (float)Points; } }

        /// <summary>
        /// All six fields start non-null: empty strings, zero rating, and fresh observables and
        /// list, so views can subscribe at once.
        /// </summary>
        public ParticipantModel()
        {
            Nickname = string.Empty;
            UID = string.Empty;
            Rating = 0;
            Points = new Observable<float>();
            TieBreak = new Observable<float>();
            ParticipantTourResults = new Utils.ObservableList<Observable<ParticipantTourResult>>();
        }
    }
}
