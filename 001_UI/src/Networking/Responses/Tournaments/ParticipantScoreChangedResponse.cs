/*
 * Response pairing a participant's user id with a score stored as a float, both in public fields.
 */
namespace Networking.Responses.Tournaments
{
    public class ParticipantScoreChangedResponse : IResponse
    {
        public string UserId;
        public float Score;

        public ParticipantScoreChangedResponse(string userId, float score)
        {
            UserId = userId;
            Score = score;
        }
    }
}
