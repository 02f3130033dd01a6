/*
 * Response naming a participant by user id string, together with a tour number and that
 * participant's tour result. All three are public fields set by the constructor and still writable
 * afterwards.
 */
using Networking.Api.Common;

namespace Networking.Responses.Tournaments
{
    public class ParticipantResultChangedResponse : IResponse
    {
        public string UserId;
        public int TourNumber;
        public ParticipantTourResult Result;

        public ParticipantResultChangedResponse(string userId, int tourNumber, ParticipantTourResult result)
        {
            UserId = userId;
            TourNumber = tourNumber;
            Result = result;
        }
    }
}
